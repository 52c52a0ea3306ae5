/*
 * Registers a CRI Atom cue sheet, either from the sound folder under the install target path or
 * from the streaming assets path, looks up its ACB, and starts a new player on one fixed cue. Each
 * started player is handed to the UpdateSound coroutine, which owns it from then on and disposes
 * it once playback ends or errors.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class CPKLoadTest : SceneBaseBehaviour
{
    private string acb_file_name1 = "600010010.acb";
    private string bgm_acb = "10010.acb";
    private string bgm_awb = "10010.awb";

    private void PlaySound(GameObject gameObject)
    {
        Dbg.LogError("PlaySound");
        // The cue sheet name is the ACB file name, so GetAcb below must use the same string; both
        // files resolve under the install target path's sound folder, e.g. ".../sound/10010.acb"
        // and ".../sound/10010.awb".
        CriAtom.AddCueSheet(this.bgm_acb, Path.Combine(StorageUtil.installTargetPath + "/sound", this.bgm_acb), Path.Combine(StorageUtil.installTargetPath + "/sound", this.bgm_awb), null);
        CriAtomExAcb acb = CriAtom.GetAcb(this.bgm_acb);
        Dbg.LogError("acb_file : " + ((acb == null) ? "null" : acb.ToString()));
        CriAtomExPlayer player = new CriAtomExPlayer();
        player.SetCue(acb, 10010);
        player.Start();
        base.StartCoroutine(this.UpdateSound(player));
    }

    private void PlaySoundFromStreamingAssets(GameObject gameObject)
    {
        Dbg.LogError("PlaySoundFromStreamingAssets");
        CriAtom.AddCueSheet(this.acb_file_name1, Path.Combine(CriWare.streamingAssetsPath, this.acb_file_name1), null, null);
        CriAtomExAcb acb = CriAtom.GetAcb(this.acb_file_name1);
        Dbg.LogError("acb_file : " + ((acb == null) ? "null" : acb.ToString()));
        CriAtomExPlayer player = new CriAtomExPlayer();
        player.SetCue(acb, 600010010);
        player.Start();
        base.StartCoroutine(this.UpdateSound(player));
    }

    /// <summary>
    /// This polls once per frame until playback ends or fails, then disposes the native player. Without this
    /// the player would never be released.
    /// </summary>
    private IEnumerator UpdateSound(CriAtomExPlayer player)
    {
        while (player.GetStatus() != CriAtomExPlayer.Status.PlayEnd && player.GetStatus() != CriAtomExPlayer.Status.Error)
        {
            yield return null;
        }
        player.Dispose();
        // Clearing the parameter only drops the coroutine's own reference; the native resources
        // were already released by Dispose.
        player = null;
        Dbg.LogError("End.");
        yield break;
    }
}
