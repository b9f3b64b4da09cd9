/*
 * Runs the Lobby scene in a Session pointed at a Backend server started afresh on a free port. It
 * then checks the numbered "job" lines the scene printed, and the static state left in
 * LobbyClient, ITGURLManager, PlayerPrefs and LORVARENGameAttributes. The server records each
 * request in Calls, which the push and tracking tests read in arrival order. A path passed to Run
 * changes how the server answers, as in the delayed-reply case.
 */
using System;
using System.Threading;
using Backend;
using Host;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Games.Tests.ScenePlay;

namespace Games.Tests
{
    public class LobbyTests : IDisposable
    {
        /// <summary>
        /// Set by Run and stopped by Dispose; it stays null in tests that never call Run, such as
        /// the card-expiry one, hence the check in Dispose.
        /// </summary>
        Server _server;

        /// <summary>Plays the Lobby scene against the server stand-in on a free loopback port (under path); returns what it printed.</summary>
        string Run(string path = "")
        {
            _server = Server.Start(FreePort(), SlotData.Load(null));
            // Player prefs are global, so they are cleared before each run; the player-data job
            // then saves authname from nothing rather than finding a value left by an earlier
            // test.
            Engine.ResetPlayerPrefs();
            return Printed(() => new Session("Lobby", _server.Url + path));
        }

        public void Dispose()
        {
            if (_server != null)
            {
                _server.Stop();
            }
        }

        [Fact]
        public void StartUpReadsGameDataAndPointsEveryAddressAtTheServer()
        {
            string output = Run();

            Assert.Contains("job 1 start-up: app Lobby 1.0 (testing), brand elvaLia (support 01234 567890, sms 80001), client elvaLia/Lobby/1.0, build 1", output);
            // The brand's server and each named URL are built from the session's base URL, so they
            // point at this test's server: CALLBACK_ADVERTISING_TRACKING maps to Url +
            // "utils/callbackAdvertisingTracking.php", while an unknown key yields the literal
            // "NO_URL".
            Assert.Equal(_server.Url + "dev/", LobbyClient.brand.server);
            Assert.Equal(_server.Url + "utils/callbackAdvertisingTracking.php", ITGURLManager.GetURL("CALLBACK_ADVERTISING_TRACKING"));
            Assert.Equal("NO_URL", ITGURLManager.GetURL("UNKNOWN"));
            Assert.False(LobbyClient.game.bDemo);
            Assert.True(LORVARENGameAttributes.AppsFlyerEnabled);
        }

        [Fact]
        public void MoneyFormatsReplacesTokensAndReadsFlagsAndBookKeeping()
        {
            string output = Run();

            Assert.Contains("job 2 money: £19.99 €19.99 $19.99 R19.99, £1.50 as £1.50; tokens \"£10 or £20; €5 €5 £5 £5 $5\"; permissions depositCard,depositPaypal,withdrawBankTransfer,reverseWithdraw; web forms depositCardWeb,hasSortCode", output);
            Assert.Equal(2500, LobbyClient.bookKeeping.cashCredit);
            Assert.Equal(300, LobbyClient.bookKeeping.bonusCredit);
        }

        [Fact]
        public void PlayerDataIsSavedLoadedAndSelected()
        {
            string output = Run();

            Assert.Contains("job 3 player data: saved and loaded player1/1234 (keep passcode True); account A1001 stored A1001 changed True; card 2 of 2 C2", output);
            Assert.Equal("player1", PlayerPrefs.GetString("authname"));
            Assert.Equal("C2", LobbyClient.cards.crtCard.cardID);
            Assert.True(LobbyClient.player.responsibleGambling.LimitsExist());
            Assert.Equal("Ireland", LobbyClient.player.countryList.Country().name);
        }

        [Fact]
        public void CardExpiryMMYYReadsAsMonthAndFullYear()
        {
            // Built without Run, so no server or scene is involved; AllocateCards sizes the
            // collection before PopulateCards fills it from parallel comma-separated lists, only
            // three of which are non-empty here.
            LORVARENCardCollection cards = new LORVARENCardCollection();
            cards.AllocateCards(2);
            cards.PopulateCards("C1,C2", "1111,2222", "", "", "0327,1130", "", "", "");

            // An MMYY expiry splits into month and two-digit year, with 20 put in front of the
            // year: "0327" reads as "03-2027" and "1130" as "11-2030".
            Assert.Equal("03-2027", cards.cards[0].expiryDate);
            Assert.Equal("11-2030", cards.cards[1].expiryDate);
        }

        [Fact]
        public void LoginRepliesParseIntoTheirObjects()
        {
            string output = Run();

            Assert.Contains("job 4 login replies: slot True: 5 free spins at 20 on 20 lines; QuestForFire jackpot 250000, egg[2,3] 14, wheel[4,11] 60; AlienFarm jackpot 125000, tractor[4,24] 125, freezer[4,4] 25; Bingo christmas True, VegasVegas True jackpot 50000 bets 10-500", output);
            Assert.Equal("250000", LobbyClient.game.questForFireLoginData.jackpot);
            Assert.Equal(500, LobbyClient.game.bingoLoginData.SlotVegasVegasMaxBet);
        }

        [Theory]
        [InlineData("FreeSpins")]
        [InlineData("FreeSpinLines")]
        [InlineData("QuestForFireJackpot")]
        [InlineData("QuestForFireEggsMultipliers")]
        public void QuestForFireLoginDataIsNullWhenAFieldIsMissing(string missing)
        {
            Run();
            // Clearing first leaves the response packet with only the dummy fields set below, so
            // the first ParseFields result depends on exactly that set.
            LORVARENNetworker.ClearResponsePacket();
            LORVARENNetworker.SetDummyByte("FreeSpins", 5);
            LORVARENNetworker.SetDummyInt("FreeSpinBet", 20);
            LORVARENNetworker.SetDummyByte("FreeSpinLines", 20);
            LORVARENNetworker.SetDummyString("QuestForFireJackpot", "1");
            LORVARENNetworker.SetDummyByteArray("QuestForFireEggsMultipliers", new byte[100]);
            LORVARENNetworker.SetDummyByteArray("QuestForFireWheelMultipliers", new byte[240]);
            // With every field present the parse succeeds, so the null after the single removal is
            // caused by that field alone.
            Assert.NotNull(QuestForFireLoginData.ParseFields());

            LORVARENNetworker.the.responsePacket.GetDictionary().Remove(missing);

            Assert.Null(QuestForFireLoginData.ParseFields());
        }

        [Fact]
        public void PushWaitsForTheConnectionThenPostsAndWithdrawsTheId()
        {
            string output = Run();

            // The stored id goes from reg-1 back to null once the unregister reply arrives.
            Assert.Contains("job 5 push notifications: waited offline True, online registers with GCM True; id reg-1 posted to " + _server.Url + "utils/gcm_register.php: OK (stored reg-1); message openRegister=1: lobby state MS_REG_AGREE; unregistered via " + _server.Url + "utils/gcm_unregister.php: OK (stored null)", output);
            // Only the start of the body is compared, because the deviceID value comes at its end
            // and is not fixed here.
            Assert.StartsWith("POST /utils/gcm_register.php regID=reg-1&gameName=Lobby&brandID=0&AID=A1001&deviceID=", _server.Calls[0]);
            Assert.Equal("POST /utils/gcm_unregister.php regID=reg-1", _server.Calls[1]);
        }

        [Fact]
        public void TheUnregisterLineGivesItsOwnReplyNotTheRegistersLateOne()
        {
            // Each reply comes 6 s late: the register's arrives while the unregister waits for its own.
            string output = Run("delay/6/");

            // With both replies late, each line reports no reply and the stored id remains reg-1,
            // unlike the on-time run, where the unregister clears it to null.
            Assert.Contains("utils/gcm_register.php: no reply (stored reg-1); message openRegister=1: lobby state MS_REG_AGREE; unregistered via " + _server.Url + "delay/6/utils/gcm_unregister.php: no reply (stored reg-1)", output);
        }

        [Fact]
        public void TrackingSendsEachUniqueEventOnceAndTheAdvertisingCallback()
        {
            string output = Run();

            Assert.Contains("job 6 tracking: AppsFlyer callbacks object True; events sent: lobby_opened screen=home, first_deposit amount=10;", output);
            // The third request can reach the server after Run returns, so Calls is polled for up
            // to 5000 ms before it is read; the two push calls come first.
            Assert.True(SpinWait.SpinUntil(() => _server.Calls.Count == 3, 5000));
            Assert.Equal("GET /utils/callbackAdvertisingTracking.php?action=0&trackingType=1&trackingID=CANNOT_ACQUIRE&gameName=Lobby", _server.Calls[2]);
        }

        [Fact]
        public void VibrateButtonsReachAndroidOnlyWhenVibrationIsOnExceptStop()
        {
            string output = Run();

            // With vibration off, only StopVibrate still reaches Android; with it on, all three
            // buttons do.
            Assert.Contains("job 7 vibrate: off PulseOneSecond skips Android, off StartVibrate skips Android, off StopVibrate asks Android, on PulseOneSecond asks Android, on StartVibrate asks Android, on StopVibrate asks Android", output);
        }

        [Fact]
        public void ScrollSnapsToTheNearestOptionAndTheQuadFitsTheCamera()
        {
            string output = Run();

            // Released at 0.3, the list snaps to the nearest option at 0.25, option 3 "Bet £1",
            // and fires OnSelectionMade(True).
            Assert.Contains("job 8 scroll snap and quad: refreshed at \"Bet 20p\" at 0.75; dragged to 0.3 and released: at 0.25, selected 3 \"Bet £1\", OnSelectionMade(True)", output);
            Assert.Equal(3, Engine.Find("BetList").GetComponent<ScrollRectSnap>().selected);
            Assert.Equal(new Vector3(6, 4.5f, 1), Engine.Find("Quad").transform.localScale);
        }
    }
}
