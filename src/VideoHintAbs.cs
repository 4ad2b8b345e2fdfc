/*
 * Subclasses decide whether a hint is allowed, how many remain and the wait, while this base reads
 * the use record with loadVideoHintUse and writes it back as JSON with saveVideoHintUse;
 * videoHintUse must be loaded before either is used.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Base of the video hint limits. The uses made so far are kept in the video hint data file.
/// </summary>
public abstract class VideoHintAbs {

    public VideoHintUse videoHintUse;
    public HintPack hintPack;

    public abstract bool canUseHint();
    public abstract void deleteDataAfterSolve();
    public abstract int getRemaining();
    public abstract TimeSpan getTimeToWait();
    public abstract void hintUsed(bool addToUsed);

    /// <summary>
    /// Only a value of exactly 1 allows coin hints after the video hints run out.
    /// </summary>
    public bool canUseCoinWhenVideoHintFinished() {
        return hintPack.canUseHintAfterFinishingVideoHint == 1;
    }

    protected void loadVideoHintUse() {
        string path = Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.videoHintDataFileName;
        // With no saved file a new empty record is used instead.
        if (File.Exists(path)) {
            videoHintUse = JsonUtility.FromJson<VideoHintUse>(File.ReadAllText(path));
        } else {
            videoHintUse = new VideoHintUse();
        }
    }

    protected void saveVideoHintUse() {
        File.WriteAllText(Application.persistentDataPath + Path.DirectorySeparatorChar + Constants.videoHintDataFileName, JsonUtility.ToJson(videoHintUse));
    }
}
