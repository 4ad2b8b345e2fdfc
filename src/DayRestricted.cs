/*
 * Limits video hints to a number of uses per calendar day set by the current hint pack. Each use
 * is stored with its time through the VideoHintAbs load and save methods.
 */
using System;
using System.Linq;

public class DayRestricted: VideoHintAbs {

    public DayRestricted() {
        loadVideoHintUse();
        hintPack = EconomyInitializer.instance.currentHintPack;
    }

    public override bool canUseHint() {

        if (videoHintUse == null || videoHintUse.eachUses.Count == 0) {
            videoHintUse = new VideoHintUse();
            return true;
        }
        // A use on another date starts a new record; starting it here does not save it.
        if (DateTime.Now.Date != videoHintUse.eachUses.Last().timeUsed.Date) {
            videoHintUse = new VideoHintUse();
            return true;
        }
        // With maxUseInDay 3 and two uses today, this returns true and getRemaining gives 1.
        if (videoHintUse.eachUses.Count < EconomyInitializer.instance.currentHintPack.maxUseInDay) {
            return true;
        }

        return false;
    }

    public override void deleteDataAfterSolve() {
    }

    public override int getRemaining() {

        return EconomyInitializer.instance.currentHintPack.maxUseInDay - videoHintUse.eachUses.Count;
    }

    public override TimeSpan getTimeToWait() {

        DateTime now = DateTime.Now;
        // The wait runs to 23:59:59 local time, one second short of midnight.
        DateTime endOfToday = new DateTime(now.Year, now.Month, now.Day, 23, 59, 59, DateTimeKind.Local);
        return endOfToday - DateTime.Now;
    }

    public override void hintUsed(bool addToUsed) {
        if (!addToUsed) {
            return;
        }
        // The use is tagged with the current level code and saved at once.
        videoHintUse.eachUses.Add(new EachUse(GameManager.instance.getCurrentLevelCode()));
        saveVideoHintUse();
    }
}
