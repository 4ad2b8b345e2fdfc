// The host's input and screen: what a player does and sees, for the example's commands and the tests.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Hosting;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Example
{
    public static class Commands
    {
        // Loads scene 0 and runs until the tutorial or the menu shows.
        public static void Boot()
        {
            // Scene 0 is the one Scenes.Register names "Loading"; the loop below waits for the
            // scene changes that follow it.
            Host.LoadScene(0);
            // Each check first runs frames until idle and then reads the build index, so a scene
            // switch requested during those frames is seen on the same check.
            Host.RunUntil(() =>
            {
                Host.RunUntilIdle();
                int scene = SceneManager.GetActiveScene().buildIndex;
                return scene == Constants.scene_menu || scene == Constants.scene_tutorial;
            }, 60);
            // Settling after the target scene shows lets its start-up requests and timers finish
            // before the first screen is printed.
            Settle();
        }

        // Game time passes, then frames run until every pending request is answered.
        public static void Settle(float seconds = 2)
        {
            Host.RunFor(seconds);
            Host.RunUntilIdle();
            // The short run after idle gives frames to any work that the answered requests
            // started.
            Host.RunFor(0.2f);
        }

        static GameObject[] Active(string name) =>
            Host.SceneObjects.Where(g => g.name == name && g.activeInHierarchy).ToArray();

        /// <summary>
        /// A button counts only if its object is active in the hierarchy and the component is both
        /// enabled and interactable; results keep the order of Host.SceneObjects, which Click's n
        /// and the screen's button list follow.
        /// </summary>
        public static Button[] TappableButtons() =>
            Host.SceneObjects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Button>())
                .Where(b => b != null && b.enabled && b.interactable).ToArray();

        // Taps the n-th (from 0) active button named name.
        public static bool Click(string name, int n = 0)
        {
            var buttons = TappableButtons().Where(b => b.name == name).ToArray();
            // Returns false when fewer than n + 1 tappable buttons share the name, e.g. n = 1 with
            // a single match.
            if (n >= buttons.Length) return false;
            // Invoking onClick runs the listeners directly, with no pointer event or raycast, so
            // an overlay drawn above the button does not stop it.
            buttons[n].onClick.Invoke();
            return true;
        }

        public static bool Type(string name, string text)
        {
            // The first active object with that name and a Text component gets its text set
            // directly.
            var label = Active(name).Select(g => g.GetComponent<Text>()).FirstOrDefault(t => t != null);
            if (label == null) return false;
            label.text = text;
            return true;
        }

        /// <summary>
        /// Returns null when no block has the code.
        /// </summary>
        public static Block FindBlock(int blockCode) =>
            UnityEngine.Object.FindObjectsOfType<Block>().FirstOrDefault(b => b.alphabetBlock.blockCode == blockCode);

        // Drags the piece holding the block so that this block lands on cell (x, y).
        public static bool Drag(int blockCode, int x, int y)
        {
            var block = FindBlock(blockCode);
            if (block == null) return false;
            // A block without a parent is placed relative to the world origin; for x = 2, y = 1
            // and a parent at (1, 0, 0) the finger goes to the screen point of world (3.7, 1.3,
            // 0).
            var place = block.transform.parent == null ? Vector3.zero : block.transform.parent.position;
            // MyDrag keeps the block 0.7 left of and 0.3 below the finger.
            var finger = Camera.main.WorldToScreenPoint(place + new Vector3(x + 0.7f, y + 0.3f, 0));
            // Down, drag and up each get their own frame, in that order; the result is true once
            // the block is found, whether or not the drop is accepted.
            Host.MouseDown(block.gameObject);
            Host.Frame();
            Host.MouseDrag(block.gameObject, finger);
            Host.Frame();
            Host.MouseUp(block.gameObject);
            Host.Frame();
            return true;
        }

        public static void Key(KeyCode key)
        {
            Host.PressKey(key);
            Host.Frame();
        }

        public static string Screen()
        {
            var scene = SceneManager.GetActiveScene();
            var screen = new StringBuilder($"scene: {scene.name} ({scene.buildIndex})\n");
            foreach (var g in Host.SceneObjects.Where(g => g.activeInHierarchy))
            {
                var text = g.GetComponent<Text>();
                // Disabled or empty texts are skipped and line breaks become " / ", so every text
                // stays on one output line.
                if (text != null && text.enabled && text.text != "") screen.Append($"text {g.name}: {text.text.Replace("\n", " / ")}\n");
            }
            screen.Append("buttons: " + string.Join(", ", TappableButtons().Select(b => b.name)) + "\n");
            // Sorting by block code keeps the block lines in the same order from one screen to the
            // next.
            foreach (var block in UnityEngine.Object.FindObjectsOfType<Block>().OrderBy(b => b.alphabetBlock.blockCode))
            {
                var a = block.alphabetBlock;
                screen.Append($"block {a.blockCode}: {a.alphabet.persianAlphabet} cell ({a.position.x},{a.position.y}) group {a.attachCode}\n");
            }
            // The coins line is left out until a GameManager instance exists; that component is
            // created by scene 1.
            if (GameManager.instance != null) screen.Append($"coins: {GameManager.instance.getStoreInstance().getCoinsAmount()}\n");
            return screen.ToString();
        }
    }
}
