using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    // M9 Elevator weights: two weights at a time ride up, a ride lasts their summed weight (at most 10 s),
    // and all four must be up within the 19 s the doors stay open.
    public class ElevatorTests : MiniGameTest
    {
        static Carrier Weight(Transform bank, ConstPara.BankType type, int weight, Vector3 at)
        {
            // The "carrier" tag and the collider make a weight pressable. `bank` records which row
            // it belongs to.
            var go = new GameObject("W" + weight, typeof(BoxCollider2D), typeof(SpriteRenderer), typeof(Carrier)) { tag = "carrier" };
            go.transform.SetParent(bank);
            go.transform.position = at;
            var carrier = go.GetComponent<Carrier>();
            carrier.weight = weight;
            carrier.bank = type;
            return carrier;
        }

        // The elevator room with the weights 1, 2, 5 and 10 below, the elevator down, two places in it.
        ElevatorManager Open()
        {
            LoadSceneWithSave("elevatorTest", "dropStone", "OpenStoneBoard", "rotateStoenBoard");
            int[] weights = { 1, 2, 5, 10 };
            var game = Engine.Load<ElevatorManager>(m =>
            {
                m.firstPersonScene.sgid = ConstPara.smallGame.riverCrossing;
                // There are twenty time sprites, 0 to 19, one per second of the 19 s the doors
                // stay open.
                m.TimeSprites = Enumerable.Range(0, 20).Select(i => (Sprite)Engine.Placeholder(null, "time" + i, typeof(Sprite))).ToArray();
                new GameObject("Button", typeof(Button)).transform.SetParent(m.GameOverUI.transform);
                m.DownElevator.position = new Vector3(6, -3, 0);
                m.UpElevator.position = new Vector3(6, 3, 0);
                for (int i = 0; i < 4; i++)
                {
                    // The same four weights sit in both banks at x -6, -4, -2 and 0. Which copy is
                    // active tells the floor the weight is on.
                    Weight(m.DownBank, ConstPara.BankType.DownBank, weights[i], new Vector3(-6 + 2 * i, -3, 0));
                    Weight(m.UpBank, ConstPara.BankType.UpBank, weights[i], new Vector3(-6 + 2 * i, 3, 0));
                }
                // The elevator has two places, at (3, 0) and (3, -1). Weight 0 marks an empty
                // place.
                for (int i = 0; i < 2; i++) Weight(m.ElevatorCarriers, ConstPara.BankType.Elevator, 0, new Vector3(3, -i, 0));
            });
            Engine.Tick();
            return game;
        }

        // Loads the weights at the given x from the elevator's floor, then clicks the elevator and waits for its ride.
        void Ride(float y, int seconds, params float[] xs)
        {
            foreach (var x in xs) Press(new Vector3(x, y, 0));
            // x = 6 is the elevator. y is the floor it waits at: -3 is down, 3 is up.
            Press(new Vector3(6, y, 0));
            // A ride waits 50 ticks per second plus 20 for the arrival. For example, a 3 s ride
            // waits 170 ticks.
            Engine.Tick(seconds * 50 + 20);
        }

        [Fact]
        public void AllWeightsCarriedUpWithinTheTime_FinishTheGame()
        {
            var game = Open();
            Ride(-3, 3, -6, -4);   // 1 + 2 up
            Ride(3, 1, -6);        // 1 down
            // The two sum to 15, but a ride is capped at 10 s.
            Ride(-3, 10, -2, 0);   // 5 + 10 up (10 s at most)
            Ride(3, 2, -4);        // 2 down
            Ride(-3, 3, -6, -4);   // 1 + 2 up: 19 s in all

            Assert.All(game.UpBank.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
            Assert.False(game.GameOverUI.activeSelf);
            Assert.False(game.SkipBut.gameObject.activeSelf);
            Assert.Contains(((int)ConstPara.smallGame.riverCrossing).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Equal("talk$0", MainManager.instance().interactPoints["120"].currentCmd);
            Assert.Empty(Engine.Exceptions);
        }

        [Fact]
        public void EmptyFullTakenOffOrTooSlowRides_GiveTheirResults()
        {
            var game = Open();
            string Text(string id) => DataManager.Instance.languageModles[id].getContent(DataManager.Instance.language);
            var hint = Canvas_Main.instance().HintLine;
            bool Up(int i) => game.UpBank.GetChild(i).gameObject.activeSelf;       // 0..3: the weights 1, 2, 5, 10
            bool Down(int i) => game.DownBank.GetChild(i).gameObject.activeSelf;

            Press(new Vector3(6, -3, 0));                         // nobody aboard: the elevator does not go
            Assert.Equal(Text("748"), hint.text);
            Assert.Equal(game.DownElevator.position, game.Elevator.position);
            foreach (var x in new[] { -6f, -4f, -2f }) Press(new Vector3(x, -3, 0));
            Assert.Equal(Text("747"), hint.text);                 // a third weight does not fit
            Assert.True(Down(2));
            Press(new Vector3(3, -1, 0));                         // the 2 taken off again
            Assert.True(Down(1));
            // With no weights to load, Ride only clicks the elevator.
            Ride(-3, 1);                                          // the 1 rides up alone, in 1 s
            Assert.Equal(game.UpElevator.position, game.Elevator.position);
            Assert.True(Up(0) && !Up(1) && Down(1));

            Ride(3, 1, -6);                                       // 1 down: 2 s
            Ride(-3, 10, -2, 0);                                  // 5 + 10 up: 12 s
            // The rides so far total 1 + 1 + 10 = 12 s. Another 10 would reach 22, past 19.
            Ride(3, 10, -2, 0);                                   // 5 + 10 down: the doors close at 19 s, on the way
            Assert.True(game.GameOverUI.activeSelf);
            Assert.Equal(Text("745"), game.GameOverUI.transform.Find("GameOverText").GetComponent<Text>().text);

            // Trying again puts every weight back below and keeps the elevator's riding working.
            HostInput.Click(game.GameOverUI.GetComponentInChildren<Button>().gameObject);   // try again
            Assert.False(game.GameOverUI.activeSelf);
            Assert.True(Enumerable.Range(0, 4).All(i => Down(i) && !Up(i)));
            Ride(-3, 1, -6);                                      // the 1 alone again, in 1 s
            Assert.True(Up(0) && !Up(1) && Down(1));
            // A game over followed by a retry does not count as finished.
            Assert.DoesNotContain(((int)ConstPara.smallGame.riverCrossing).ToString(), DataManager.Instance.player.finishedSmallGame);
            Assert.Empty(Engine.Exceptions);
        }
    }
}
