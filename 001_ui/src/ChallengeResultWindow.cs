/*
 * Shows challenge results in a window. setResult puts the array into
 * ChallengeResultListItem.challenge_results. A coroutine then waits until the list is active in
 * the hierarchy before it sizes the list, refreshes the rows, jumps to the first item and restacks
 * the rows. Null results do nothing.
 */
using UnityEngine;
using System.Collections;
using ui.cmn;

public class ChallengeResultWindow : CmnWindowBase
{
	[SerializeField]
	private ChallengeResultList			challengeList;

	public void setResult(proto.ChallengeResultInfo[] results)
	{
		if (results == null)
			return;

		ChallengeResultListItem.challenge_results = results;

		StartCoroutine(setChallengeList(results));
	}

	private IEnumerator setChallengeList(proto.ChallengeResultInfo[] results)
	{
		//アクティブになるまで待つ
		while (!challengeList.gameObject.activeInHierarchy)
		{
			yield return null;
		}

		challengeList.setItemCount(results.Length);
		challengeList.updateItems();
		challengeList.setItemIndex(0, false);	//動的リストのため必須
		challengeList.UpdateList();
	}

	private void OnClickClose()
	{
		Close();
	}

	protected override void DoNotifyBack()
	{
		OnClickClose();
	}
}
