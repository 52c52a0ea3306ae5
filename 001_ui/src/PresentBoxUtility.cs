/*
 * Extension helpers that inspect the rewards returned by both the single and the multiple
 * present-box receive responses. The bool helpers report whether any reward entry has a nonzero
 * auto_fusion_used or auto_loveup_used flag. getHonorRewards packs honor IDs gathered by HonorMgr
 * into a HonorCollect. Each helper accepts a null receiver and returns false or null both for that
 * and for a reward list that fails the isNullOrEmpty check.
 */
using honor;
using UnityEngine;
using Utility;


public static class PresentBoxUtility
{
  public static bool hasMaterialUsedReward(this proto.PresentBoxRecvReceiveData self)
  {
    if (self == null) {
      return false;
    }
    if (self.result_rewards.isNullOrEmpty()) {
      return false;
    }

    // Stops at the first entry with a nonzero flag; e.g. flags 0, 0, 1 return true on the third
    // entry, and all zeros return false.
    foreach (proto.ResultRewardInfo reward in self.result_rewards) {
      if (reward.auto_fusion_used != 0) {
        return true;
      }
    }

    return false;
  }

  public static bool hasMaterialUsedReward(this proto.PresentBoxMultiRecv2ReceiveData self)
  {
    if (self == null) {
      return false;
    }
    if (self.result_rewards.isNullOrEmpty()) {
      return false;
    }

    foreach (proto.ResultRewardInfo reward in self.result_rewards) {
      if (reward.auto_fusion_used != 0) {
        return true;
      }
    }

    return false;
  }

  public static bool hasLoveupUsedReward(this proto.PresentBoxRecvReceiveData self)
  {
    if (self == null) {
      return false;
    }
    if (self.result_rewards.isNullOrEmpty()) {
      return false;
    }

    foreach (proto.ResultRewardInfo reward in self.result_rewards) {
      if (reward.auto_loveup_used != 0) {
        return true;
      }
    }

    return false;
  }

  public static bool hasLoveupUsedReward(this proto.PresentBoxMultiRecv2ReceiveData self)
  {
    if (self == null) {
      return false;
    }
    if (self.result_rewards.isNullOrEmpty()) {
      return false;
    }

    foreach (proto.ResultRewardInfo reward in self.result_rewards) {
      if (reward.auto_loveup_used != 0) {
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// 報酬受け取りで増えた称号情報を取得する
  /// </summary>
  /// <param name="self"></param>
  /// <returns></returns>
  public static HonorCollect getHonorRewards(this proto.PresentBoxRecvReceiveData self)
  {
    if (self == null) {
      return null;
    }
    // Returns null rather than an empty HonorCollect, so callers must check for null.
    if (self.result_rewards.isNullOrEmpty()) {
      return null;
    }
    // Calls GetHonorNewHonorIDs twice over the same rewards, differing only in the second
    // argument, to fill ids and new_ids respectively.
    return new HonorCollect {
      ids = HonorMgr.I.GetHonorNewHonorIDs(self.result_rewards, false, false),
      new_ids = HonorMgr.I.GetHonorNewHonorIDs(self.result_rewards, true, false),
    };
  }

  /// <summary>
  /// 一括受取りで増えた称号情報を取得する
  /// </summary>
  /// <param name="self"></param>
  /// <returns></returns>
  public static HonorCollect getHonorRewards(this proto.PresentBoxMultiRecv2ReceiveData self)
  {
    if (self == null) {
      return null;
    }
    if (self.result_rewards.isNullOrEmpty()) {
      return null;
    }
    return new HonorCollect {
      ids = HonorMgr.I.GetHonorNewHonorIDs(self.result_rewards, false, false),
      new_ids = HonorMgr.I.GetHonorNewHonorIDs(self.result_rewards, true, false),
    };
  }
}
