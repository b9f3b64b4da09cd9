using System;
using System.Collections.Generic;
using System.Linq;
using Backend;
using Host;
using LordeLix.IGCommon_2_48;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    /// <summary>
    /// The money-page jobs in the Template scene: quick deposit, reverse withdrawal (live, the pages
    /// served by the backend stand-in on a free loopback port) and the session limit, and the rules
    /// under them.
    /// </summary>
    public class TemplateMoneyPageTests : IDisposable
    {
        /// <summary>
        /// Loaded once per test instance; the server is built from it, and the mini-game test also
        /// encodes its first mini-game's fields from it.
        /// </summary>
        readonly SlotData _data = SlotData.Load(SlotData.FindDataFolder("IGCommon_2_48"));
        readonly Server _server;

        public TemplateMoneyPageTests()
        {
            // Set in the constructor, so every test starts from this value whatever an earlier
            // test left in the static.
            IG_ReelManager.ForceValue = -1;
            _server = StartServer(_data);
        }

        public void Dispose()
        {
            _server.Stop();
            // The failing-page test points this static URL at the server's fail path, so it is
            // cleared here to keep that from reaching later tests.
            IG_LobbyWeb.LobbyAddress.quickDepositURL = string.Empty;
            RemoveDownloads();
        }

        /// <summary>
        /// The server keys the player by the empty string; a test may replace the record at that
        /// key before calling Start so the live session resumes from it.
        /// </summary>
        Player Player { get { return _server.Game.Players[""]; } }

        /// <summary>The scene live (after the resume, its message boxes closed) or in demo mode.</summary>
        Session Start(string scene = "Template", bool live = true, int credit = 1000000)
        {
            // Demo mode hands the credit straight to StartTemplate; only the live path stores it
            // in PlayerPrefs before starting.
            if (!live)
            {
                return StartTemplate(scene, credit);
            }
            PlayerPrefs.SetInt("Config_Demo_Starting_Credit", credit);
            return StartLive(scene, _server);
        }

        [Fact]
        public void QuickDepositOpensThePageWhoseMessagesUpdateCreditAndCloseIt()
        {
            Session session = Start();
            List<int> credits = new List<int>();
            // Records cash plus bonus, one total per message. The handler is removed again below
            // because the event is static and would otherwise keep recording in later tests.
            EventHandler<LordeLix.IGCommon_2_48.IG_QD.Event_CreditUpdated> record = (s, e) => credits.Add(e.cashCredit + e.bonusCredit);
            IG_QuickDeposit.CreditUpdated += record;
            Run(session, "click QuickDeposit");
            Assert.True(IG_QuickDeposit.IsShowing());
            Assert.Equal(GameState.IN_GAME_UI, IG_MainGame.GetCurrentState());
            Run(session, "wait 1");
            IG_QuickDeposit.CreditUpdated -= record;

            Assert.Null(Engine.Find("Main/Buttons/FlashDeposit"));    // a demo tool only
            // Starting at 1,000,000, the page's deposit brings cash to 1,010,000, and the
            // one-entry list shows exactly one credit message arrived.
            Assert.Equal(1010000, Player.Cash);
            Assert.Equal(new[] { 1010000 }, credits);
            Assert.Equal(Player.Cash, IG_CreditManager.Credit);
            Assert.Equal(IG_CreditManager.FormatCurrency(Player.Cash, false), Text("Bar/Credit"));
            Assert.False(IG_QuickDeposit.IsShowing());
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void AQuickDepositPageThatFailsToLoadShowsTheConnectionError()
        {
            Session session = Start();
            // The page fails to load, so neither the server nor the client credit may move from
            // 1,000,000.
            IG_LobbyWeb.LobbyAddress.quickDepositURL = _server.Url + "fail/1/quickdeposit?session=";
            Run(session, "click QuickDeposit", "wait 1");

            Assert.Equal("Network Error", Text("MessageBox/Panel/Title"));
            Assert.False(IG_QuickDeposit.IsShowing());
            Assert.Equal((1000000, 1000000), (Player.Cash, IG_CreditManager.Credit));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void QuickDepositOpensOnTheReturnToTheMainScreenWhenAsked()
        {
            // Resumes the player inside a mini-game at stage 2 with 50,000 cash, so the scene
            // opens in MINI_GAME rather than the main game.
            _server.Game.Players[""] = new Player { Cash = 50000, LineBet = 100, Lines = 10, Stage = 2, MiniGame = 1,
                MiniFields = _data.MiniGames[0].ToDictionary(f => f.Item1, f => SlotData.Encode(f.Item2, f.Item3, 3)) };
            Session session = Start();
            Assert.True(IG_MainGame.IsStateActive(GameState.MINI_GAME));
            // The request has to be in place before the collect, since it acts on the return to
            // the main screen that the collect leads to.
            IGB_GameStageHandler.OpenQuickDepositOnReturnToMainScreen();
            IG_MiniGameClient.RequestCollect();
            Run(session, "wait 3");

            // 50,000 becomes 60,000, matched on server and client, and the scene is back in
            // MAIN_GAME.
            Assert.Equal((60000, 60000), (Player.Cash, IG_CreditManager.Credit));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void QuickDepositOpensOnLoadOnceWhenThePlayerPrefsAsk()
        {
            // This scene variant asks for quick deposit on load. Credit of 1,010,000 shows it ran,
            // and the pref at 0 and the flag false show it will not run again.
            Start("TemplateQuickDepositOnLoad");
            Assert.Equal((1010000, 1010000), (Player.Cash, IG_CreditManager.Credit));
            Assert.Equal(0, PlayerPrefs.GetInt("openQuickDeposit"));
            Assert.False(IG_MainGame.OpenQuickDepositOnLoadGame);
        }

        [Theory]
        // The demo's total bet is 5000: the losing spin that leaves the credit below it lights the button.
        [InlineData(9999, true)]
        [InlineData(10000, false)]
        public void DepositButtonFlashesAfterTheSpinThatLeavesCreditLow(int credit, bool flashing)
        {
            Session session = Start(live: false, credit: credit);
            Run(session, "click Spin", "wait 4");
            Assert.Equal(credit - 5000, IG_CreditManager.Credit);
            // With 9,999 the spin leaves 4,999, below the 5,000 bet, so the highlight lights; with
            // 10,000 it leaves exactly 5,000 and stays dark.
            Assert.Equal(flashing, Active("Main/Buttons/QuickDeposit/Highlight"));
        }

        [Fact]
        public void FlashDepositForcesTheHighlightAndQuickDepositIsRefusedInDemo()
        {
            Session session = Start(live: false);
            // The button toggles: the first click forces the highlight and shows the coloured
            // label, the second clears both.
            Run(session, "click FlashDeposit");
            Assert.True(Active("Main/Buttons/QuickDeposit/Highlight"));
            Assert.Equal("<color=blue>Force\nDeposit\nCRM</color>", Text("FlashDeposit/Active"));
            Run(session, "click FlashDeposit");
            Assert.False(Active("Main/Buttons/QuickDeposit/Highlight"));
            Assert.Equal("Force\nQD", Text("FlashDeposit/Active"));

            Run(session, "click QuickDeposit");
            Assert.Equal("Demo Mode", Text("MessageBox/Panel/Title"));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void APendingWithdrawalIsOfferedAfterASpinAndItsPageUpdatesCredit(bool automatic)
        {
            _server.Game.PendingWithdrawal = 5000;
            _server.Game.AutoReverse = automatic;
            Session session = Start();
            Run(session, "click Spin", "wait 6");

            // A C# bool prints as "True" or "False", so the URL must carry that spelling of the
            // AutoReverse setting.
            Assert.Contains("&amountToReverse=5000&automaticReverse=" + automatic, Engine.Find("ReverseWithdrawal/Panel").GetComponent<UniWebView>().url);
            // Expected cash is 1,000,000 less the 1,000 bet, plus the spin's win, plus the 5,000
            // reversed; the pending withdrawal drops to 0.
            Assert.Equal((0, 1000000 - 1000 + Player.AmountWon + 5000), (Player.Withdrawal, Player.Cash));
            Assert.Equal(Player.Cash, IG_CreditManager.Credit);
            Assert.False(Active("ReverseWithdrawal/Panel"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
        }

        [Fact]
        public void AWithdrawalCheckWaitsForTheSessionLimitPanelToClose()
        {
            _server.Game.PendingWithdrawal = 5000;
            Session session = Start();
            // Marking the window open by hand makes the check wait: after a second the withdrawal
            // is still 5,000. Closing the panel then lets it finish, giving 1,005,000.
            IGB_SessionLimit.instance._sessionLimitWindowOpen = true;
            IGB_WebReverseWithdrawal.CheckWithdrawals();
            Run(session, "wait 1");
            Assert.Equal(5000, Player.Withdrawal);

            IGB_SessionLimit.instance.ClosePanel();
            Run(session, "wait 1");
            Assert.Equal((0, 1005000), (Player.Withdrawal, IG_CreditManager.Credit));
        }

        [Fact]
        public void WebViewMessagesAreParsedAndRoutedByTheirPath()
        {
            UniWebViewMessage message = new UniWebViewMessage("uniwebview://updateBookKeeping/?cashCredit=1500&bonusCredit=20&serverResponseData=e30=");

            List<string> calls = new List<string>();
            // The handler's static delegates are saved, swapped for recorders and restored in
            // finally, so other tests get the originals even if a call throws.
            Action<int, int> credit = IGB_ReverseWithdrawalWebViewHandler.CreditUpdated;
            Action<string> exit = IGB_ReverseWithdrawalWebViewHandler.ExitToMenu;
            IGB_ReverseWithdrawalWebViewHandler.CreditUpdated = (cash, bonus) => calls.Add(cash + "+" + bonus);
            IGB_ReverseWithdrawalWebViewHandler.ExitToMenu = destination => calls.Add("exit " + destination);
            try
            {
                // Of the five messages, the first (cashCredit only) and the storage write add no
                // call. The query value "cashier%20page" arrives decoded, and exitToMenu without a
                // destination passes an empty one.
                foreach (string raw in new[] { "uniwebview://updateBookKeeping?cashCredit=1500", message.rawMessage,
                    "uniwebview://exitToMenu?lobbyDestination=cashier%20page", "uniwebview://exitToMenu", "uniwebview://writeToAppStorage?shown=1" })
                {
                    // A null view is passed, so these paths must not need it.
                    IGB_ReverseWithdrawalWebViewHandler.InterpretWebViewMessage(null, new UniWebViewMessage(raw));
                }
            }
            finally
            {
                IGB_ReverseWithdrawalWebViewHandler.CreditUpdated = credit;
                IGB_ReverseWithdrawalWebViewHandler.ExitToMenu = exit;
            }
            Assert.Equal(new[] { "1500+20", "exit cashier page", "exit " }, calls);
            Assert.Equal("1", PlayerPrefs.GetString("shown"));
        }

        [Fact]
        public void SessionLimitExpiryOpensThePanelAndHoldsPlayUntilClosed()
        {
            Session session = Start("TemplateSessionLimit", false);
            // At 56.9 seconds the limit has not yet fired; the next 0.2 seconds cross it, and the
            // spin that follows takes no bet, leaving credit at 1,000,000.
            Run(session, "wait 56.9");
            Assert.False(Active("SessionLimit/Panel"));
            Run(session, "wait 0.2", "click Spin", "wait 3");

            Assert.True(Active("SessionLimit/Panel"));
            Assert.Equal("00:01:00", Engine.Find("SessionLimit/Panel/History/SessionTime").GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(GameState.IN_GAME_UI, IG_MainGame.GetCurrentState());
            Assert.Equal(1000000, IG_CreditManager.Credit);

            Run(session, "click SessionLimit/Panel/Close");
            Assert.False(Active("SessionLimit/Panel"));
            Assert.Equal(GameState.MAIN_GAME, IG_MainGame.GetCurrentState());
            // Closing the panel returns play but leaves the expired flag set, which the autospin
            // test below depends on.
            Assert.True(IGB_SessionLimit.SessionLimitTimeExpired);
        }

        [Theory]
        [InlineData(-1, 300, false)]
        [InlineData(2, 119.9, false)]
        [InlineData(2, 120.1, true)]
        public void SessionLimitExpiresAfterItsMinutes(int minutes, float seconds, bool expired)
        {
            Session session = Start(live: false);
            LobbyClient.player.sessionLimit = minutes;
            // Waits only the remainder, so the total since the session start equals the given
            // seconds: if 0.5 seconds have passed, it waits 119.4 to reach 119.9.
            float start = Engine.Get<float>(IGB_SessionLimit.instance, "_sessionStartTime");
            Run(session, Wait(seconds - (Time.time - start)));
            Assert.Equal((expired, expired), (IGB_SessionLimit.SessionLimitTimeExpired, IGB_SessionLimit.instance._sessionLimitWindowOpen));
        }

        [Fact]
        public void AfterExpiryABigWinDoesNotResumeAutospin()
        {
            Session session = Start("TemplateSessionLimit", false);
            // Clears the gamble, waits past the 57-second expiry and closes the limit panel before
            // autospin is tried.
            Run(session, "click GambleAmount", "click GambleNone", "wait 57", "click SessionLimit/Panel/Close");
            Run(session, Force(7));
            Run(session, "click Autospin", "click LossUp", "click Spins5", "click StartAutospin", "wait 3");
            Assert.True(Active("BigWins/MediumWin"));

            // Once the win animation ends, autospin stays paused instead of spinning the next reel
            // set, because the limit has already expired.
            Run(session, "wait 5.5");
            Assert.False(IG_MainGame.IsStateActive(GameState.BIG_WIN_ANIMATION));
            Assert.True(IG_AutospinManager.AutospinPaused);
            Assert.False(IG_MainGame.IsStateActive(GameState.SPINNING_REELS));
        }
    }
}
