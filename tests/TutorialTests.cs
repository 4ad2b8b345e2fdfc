/*
 * Tests of the first-run flow. A plain Boot shows the invitation prompt and then the tutorial
 * steps, which OK buttons and guided drags move forward until the win panel appears. A second test
 * submits invite codes through the prompt and checks the message, coin change and panel that
 * follow each answer.
 */
using System.Linq;
using Example;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;

public class TutorialTests : GameTest
{
    [Fact]
    public void TheTutorialLeadsFromTheWelcomeThroughGuidedDragsToTheWinAndTheNextLevel()
    {
        Boot();
        Assert.True(Shown("InvitationPanel"));
        Click("InvitationCancelButton");
        Assert.True(Shown("TutorialStep0"));
        Assert.Equal("این سرنخ مرحله است. جواب‌ها به آن ربط دارند.", TextOf("TutorialText0"));
        Click("TutorialOkButton0");
        // Five blocks are on the board once the clue step is confirmed.
        Assert.Equal(5, Object.FindObjectsOfType<Block>().Length);
        Click("TutorialOkButton1");
        Assert.True(Shown("TutorialLight0"));

        // A piece other than the one the step wants goes back.
        Drag(4, -2, -1);
        Assert.Equal(new Vector2(2, -2), Cell(4));
        Drag(3, -2, 0);
        Assert.True(Shown("TutorialStep3"));
        Click("TutorialOkButton3");
        // Once the step's own piece has been placed, the remaining drags are accepted in order.
        Drag(4, -2, -1);
        Drag(5, -2, -2);
        // Settle lets the win resolve, and the tutorial win raises the balance from 81 to 91
        // coins.
        Settle();
        Assert.True(Shown("YouWonPanel"));
        Assert.Equal(91, Coins);
        Assert.Contains("design:tutorial:connect_last", GameAnalytics.events);

        // The win panel's button reloads the gameplay scene, and RunUntil waits for the load,
        // which now shows level 1 outside the tutorial.
        Assert.True(Commands.Click("NextLevelButton"));
        Assert.True(Host.RunUntil(() => Scene == Constants.scene_gamePlay));
        Assert.Equal(1, GameManager.instance.getCurrentLevelCode());
        Assert.False(GameManager.instance.isTutorialBeingPlayed());
    }

    [Fact]
    public void AFriendsInviteCodeGivesCoinsOnceAndEveryOtherAnswerTellsWhy()
    {
        // A friend who already plays, listed in the server stand-in's players.json.
        const string friendCode = "friend1000";
        Boot();
        var invitation = Object.FindObjectOfType<RequestForInvitationPrizeManager>();
        // Types the code, submits it and returns the message the prize manager shows.
        string Submit(string code)
        {
            Commands.Type("InviteCodeInput", code);
            Click("InvitationSubmitButton");
            return invitation.description.text;
        }

        Assert.Equal("کد دعوت اشتباهه!", Submit("nope"));
        Assert.Equal("این که کد دعوت خودته!", Submit(MyAnalyticsManager.instance.getInviteCode()));
        // A valid friend code still fails offline and shows the error view.
        Online(false);
        Assert.Equal("برای گرفتن جایزه نیاز به اینترنت داری!", Submit(friendCode));
        Assert.True(Shown("InvitationError"));
        Online(true);
        Submit(friendCode);
        // The prize adds 70 to the starting 81.
        Assert.Equal(81 + 70, Coins);
        Assert.True(Shown("InvitationSuccessPanel"));

        // The request is called directly to repeat the same code; the balance stays at 151 and the
        // already-claimed message is shown.
        invitation.requestForInvitationPrize(friendCode);
        Settle();
        Assert.Equal("قبلا با این کد جایزه گرفتی!", invitation.description.text);
        Assert.Equal(151, Coins);
        // The start button leaves the prompt for the tutorial's first step.
        Click("InvitationStartButton");
        Assert.True(Shown("TutorialStep0"));
    }
}
