/*
 * Plays the key levels and the switch puzzle end to end through the host: each test boots the
 * game, registers a scene builder with OnScene before LoadScene, lets game time pass, then moves
 * keys between the inventory slots and the target slots. It then taps the lever, switch or arrow
 * and checks lamps, texts, dialogs, scores and stars. Drag and Hop are the only ways keys move
 * here, and both wait 1.5 s afterwards so that the drop has settled before any parent is checked.
 * The level object is only set once the scene's builder callback has run, so it is read after Run,
 * never before.
 */
using System.Linq;
using EngineHost;
using timetrap.domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace TimeTrap.Tests
{
    public class KeysInventoryAndSwitchTests : Game
    {
        /// <summary>
        /// Drops the key on the target object's world position, which is where the pointer is
        /// released.
        /// </summary>
        private static void Drag(GameObject key, GameObject to) => Drag(key, to.transform.position);

        private static void Drag(GameObject key, Vector3 to)
        {
            Host.Drag(key.transform.position, to);
            // 1.5 s of game time passes so that whatever the drop starts is finished before the
            // caller asserts on the key's parent.
            Host.Run(1.5f);
        }

        /// <summary>Takes the key up where it lies, then moves the pointer straight onto the slot within one frame.</summary>
        private static void Hop(GameObject key, GameObject to)
        {
            Host.PointerAt(key.transform.position.x, key.transform.position.y);
            Host.Press();
            // The button stays held at the key for two frames before the pointer jumps, so the
            // whole move onto the slot happens in the single frame that follows.
            Host.Frame(2);
            Host.PointerAt(to.transform.position.x, to.transform.position.y);
            Host.Frame();
            Host.Release();
            Host.Run(1.5f);
        }

        [Fact]
        public void Fuse02LeverEndsTheLevelOnlyWithEveryKeyInItsSlot()
        {
            Boot();
            KeyLevel level = null;
            // The builder runs when the scene loads and hands back the level, so level stays null
            // until LoadScene and some game time have passed.
            Host.OnScene("fuse02", () => level = KeyLevels.Fuse02());
            Host.LoadScene("fuse02");
            Host.Run(3.5f);
            GameObject slot1 = GameObject.Find("slot1"), slot2 = GameObject.Find("slot2"), key1 = level.keys[0], key2 = level.keys[1];
            // keys[0] is fuse1 and keys[1] is fuse2, which fixes which key key1 and key2 refer to
            // below.
            Assert.Equal(new[] { "fuse1", "fuse2" }, level.keys.Select(k => k.name));
            Assert.All(level.repo.repoSlots, s => Assert.True(s.activeSelf));

            // This is the wrong order, fuse1 in slot2 and fuse2 in slot1, which must make the
            // lever fail.
            Drag(key1, slot2);
            Drag(key2, slot1);
            Assert.Same(slot2.transform, key1.transform.parent);
            Tap("lever");
            Image red = GameObject.Find("lampred").GetComponent<Image>();
            Button lever = GameObject.Find("lever").GetComponent<Button>();
            // At 2.4 s after the tap the red lamp is fully lit and the lever is locked; by 4.0 s
            // the lamp has faded out, the lever works again and no end dialog has appeared.
            Host.Run(2.4f);
            Assert.Equal(1f, red.color.a, 2);
            Assert.False(lever.interactable);
            Host.Run(1.6f);
            Assert.Equal(0f, red.color.a, 2);
            Assert.True(lever.interactable);
            Assert.False(level.dialog.activeSelf);

            // Dropping on an empty point sends fuse2 back to inventory slot 1, while fuse1 stays
            // in slot2.
            Drag(key2, new Vector3(600, 200));
            Assert.Same(level.repo.repoSlots[1].transform, key2.transform.parent);
            // slot2 still holds fuse1, so dropping fuse2 there sends fuse1 home to inventory slot
            // 0; fuse1 then goes to slot1 and the order is right.
            Drag(key2, slot2);
            Assert.Same(level.repo.repoSlots[0].transform, key1.transform.parent);
            Drag(key1, slot1);
            Tap("lever");
            Host.Run(4.5f);
            Assert.Equal(1f, GameObject.Find("lampyellow").GetComponent<Image>().color.a, 2);
            Assert.Equal("Well done!", GameObject.Find("TextPanel").GetComponent<Text>().text);
            Assert.True(level.dialog.activeSelf);
            int seconds = AppController.Instance.ScoreValue;
            // The score text is 10000 × 60 divided by the time in seconds, with the time floored
            // at 5 and the result truncated; for example 15 s gives 600000 / 15 = 40000.
            Assert.InRange(seconds, 10, 20);
            Assert.Equal(((int)(10000f * 60f / Mathf.Max(5f, seconds))).ToString(), level.dialog.GetComponent<EndScreenController>().scores.text);
            Assert.Equal(3, AppController.GetStarsForLevel(5));
        }

        [Fact]
        public void TheFoundKeyDraggedIntoTheLockOpensItAndTheArrowEndsTheLevel()
        {
            Boot();
            KeyLevel level = null;
            Host.OnScene("Level01hidden", () => level = KeyLevels.Level01hidden());
            Host.LoadScene("Level01hidden");
            Host.Run(1f);
            GameObject key = level.keys[0], lockGo = GameObject.Find("lock");
            // Tapping the hidden key collects it: after 4 s it sits in inventory slot 0 with the
            // doorkey sprite, and the hint text changes to the lock.
            Tap("key");
            Host.Run(4f);
            Assert.True(level.repo.repoSlots[0].activeSelf);
            Assert.Equal("doorkey", key.GetComponent<Image>().sprite.name);
            Assert.True(level.logic.isNullItems);
            Assert.Equal("Unlock the door with the key", level.logic.TextPanel.GetComponent<Text>().text);

            // This drop lands 150 units above the lock and misses, so the key returns to its
            // inventory slot and the arrow is not there yet.
            Drag(key, lockGo.transform.position + new Vector3(0, 150));
            Assert.Same(level.repo.repoSlots[0].transform, key.transform.parent);
            Assert.False(GameObject.Find("arrow"));
            Drag(key, lockGo);
            // The key used on the lock is destroyed, and Unity's overloaded bool reads false for a
            // destroyed object.
            Assert.False(key);
            Assert.Equal("lockopen", lockGo.GetComponent<Image>().sprite.name);
            Assert.True(level.logic.isEndGame);
            Assert.Equal("Enter the tunnel behind the door", level.logic.TextPanel.GetComponent<Text>().text);
            // Opening the lock ends the game logic but not the level; the dialog only appears 2.5
            // s after the arrow is tapped.
            Assert.False(level.dialog.activeSelf);
            Tap("arrow");
            Host.Run(2.5f);
            Assert.True(level.dialog.activeSelf);
        }

        [Fact]
        public void TheSwitchWinsOnlyWithTheKeysInTheirOrderAndScoresTheTimeInSeconds()
        {
            Boot();
            SwitchController sw = null;
            Host.OnScene("office_011_pazzl", () => sw = KeyLevels.Switch());
            Host.LoadScene("office_011_pazzl");
            Host.Frame(2);
            Assert.Equal("Well done!", sw.findText.text);
            GameObject Key(int i) => GameObject.Find("Key" + i);
            GameObject Pos(int i) => GameObject.Find("pos" + i);
            // Key i on pos i is a wrong arrangement: the red LEDs light at once and go out by 2.1
            // s with no win dialog.
            for (int i = 1; i <= 3; i++)
                Drag(Key(i), Pos(i));
            Assert.Same(Pos(3).transform, Key(3).transform.parent);
            Tap("switch");
            Assert.True(sw.redLeds.activeSelf);
            Host.Run(2.1f);
            Assert.False(sw.redLeds.activeSelf);
            Assert.False(sw.dialogWin.activeSelf);

            Drag(Key(2), Pos(1)); // onto a slot that holds a key: that key goes home
            Assert.Same(GameObject.Find("place1").transform, Key(1).transform.parent);
            Assert.Same(Pos(1).transform, Key(2).transform.parent);
            // Every key dropped on an empty point goes home, so Key1 ends in place1.
            for (int i = 1; i <= 3; i++)
                Drag(Key(i), new Vector3(300 * i, 300));
            Assert.Same(GameObject.Find("place1").transform, Key(1).transform.parent);
            Drag(Key(1), Pos(2));
            // Hop must still place Key1 in pos3 even though the pointer crosses from pos2 to pos3
            // in one frame.
            Hop(Key(1), Pos(3)); // the pointer leaves pos2 and enters pos3 in the same frame
            Assert.Same(Pos(3).transform, Key(1).transform.parent);
            Drag(Key(3), Pos(2));
            // The winning arrangement is Key2 on pos1, Key3 on pos2 and Key1 on pos3.
            Drag(Key(2), Pos(1));
            // Quarter-second frames run the clock fast up to "01:05"; a plain string comparison is
            // enough because the text is zero-padded mm:ss.
            Host.FrameTime = 0.25f;
            while (sw.time.text.CompareTo("01:05") < 0)
                Host.Frame();
            // The frame time is set back to 1/30 s so that the following tap and Run work at the
            // normal frame time.
            Host.FrameTime = 1f / 30f;
            Tap("switch");
            Assert.True(sw.greenLeds.activeSelf);
            Host.Run(2.5f);
            Assert.True(sw.dialogWin.activeSelf);
            string[] clock = sw.time.text.Split(':');
            int seconds = int.Parse(clock[0]) * 60 + int.Parse(clock[1]);
            // The range allows one second of drift between the clock reading and the scoring; at
            // 01:05, which is 65 s, it is 1650000 / 66 = 25000 up to 1650000 / 64 = 25781.
            Assert.InRange(sw.dialogWin.GetComponent<EndScreenController>().score, 1650000 / (seconds + 1), 1650000 / (seconds - 1));
            Assert.Equal(2, AppController.GetStarsForLevel(9));
        }

        [Fact]
        public void TheHeartOnTheThroneLightsItAndMovesOnWithThreeStars()
        {
            Boot();
            KeyLevel level = null;
            Host.OnScene("Thron", () => level = KeyLevels.Thron());
            Host.LoadScene("Thron");
            Host.Run(0.5f);
            Assert.Equal("Return the Heart of Eternity", GameObject.Find("Objective").GetComponent<Text>().text);
            Assert.Equal("heart", level.keys[0].name);
            Drag(level.keys[0], GameObject.Find("slot heart"));
            // The slot object is gone once the heart is placed, so Find returns null.
            Assert.False(GameObject.Find("slot heart"));
            Assert.Equal(Color.white, GameObject.Find("Thron").GetComponent<Image>().color);
            // Three seconds after the throne lights, the level has recorded three stars for index
            // 36 and loaded the next scene.
            Host.Run(3f);
            Assert.Equal(3, AppController.GetStarsForLevel(36));
            Assert.Equal("Roadview_pazzl", SceneManager.GetActiveScene().name);
        }
    }
}
