/*
 * Drives a Unity player from typed commands and answers in text. Start clears what an earlier run
 * left in the engine and libraries, hooks GameIsBusy into the engine's busy check, loads the main
 * menu and runs frames until it goes quiet. Execute takes the first word of a line as the command
 * and the rest as its argument. Commands that act (click, swipe, type, wait) run frames through
 * Settle and then report the open windows, the board or the touched object. Find resolves
 * slash-separated name paths over active objects. Tap and Swipe press through UICamera, with board
 * pieces routed to the board's touch-catching widget.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Assets.Scripts.Match3;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

namespace Player
{
    /// <summary>
    /// The Unity player's part: registers the scenes and prefabs, loads the first scene, runs
    /// frames, and turns typed commands into touches and printed screens.
    /// </summary>
    public static class Game
    {
        /// <summary>Game time the player runs after every command before it looks for quiet.</summary>
        public const float MinSettle = 2f;
        /// <summary>
        /// Caps Settle's extra frames while the game still reports work, so a state that never
        /// turns idle cannot hold a command forever.
        /// </summary>
        public const float MaxSettle = 30f;

        /// <summary>A fresh player: nothing from an earlier start is left in the engine or the libraries.</summary>
        public static void Start()
        {
            // Clearing comes first, so that messages, tweens, played sounds and prefs left by an
            // earlier start are gone before anything registers or loads.
            Engine.Reset();
            Messenger.Cleanup();
            DG.Tweening.DOTween.Clear();
            DarkTonic.MasterAudio.MasterAudio.ClearPlayed();
            PlayerPrefs.Reload();
            GameServerStandIn.GameServer.Start(ConfigManager.GetConfig().UrlForCheckConf);
            Scenes.Register();
            // Settle calls GameIsBusy directly while a level is loaded; the engine also gets it
            // through this hook.
            Engine.BusyCheck += GameIsBusy;
            SceneManager.LoadScene(FirstScene());
            // The main menu gets at least MinSettle of game time before the first command runs.
            Settle();
        }

        private static string FirstScene()
        {
            return SceneNames.MainMenu.ToString();
        }

        /// <summary>Frames until nothing animates: one, and at least atLeast, at most MaxSettle of game time.
        /// While a level is loaded, the game itself tells when it is idle (a timed level's clock runs on).</summary>
        public static void Settle(float atLeast = MinSettle)
        {
            // The do-while runs at least one frame, even for atLeast 0. With atLeast 2 and a level
            // busy until 5 s, frames run until 5 s. If the level never turns idle, they stop at 30
            // s. An atLeast above MaxSettle still runs in full, because the first test alone keeps
            // the loop going.
            float start = Time.time;
            do Engine.Frame();
            while (Time.time - start < atLeast || ((LevelLoaded() ? GameIsBusy() : Engine.Busy) && Time.time - start < MaxSettle));
        }

        private static bool LevelLoaded()
        {
            // A level counts as loaded once the loader exists and holds a current game controller;
            // only then is GameIsBusy asked instead of Engine.Busy.
            return GameLoader.Instance != null && GameLoader.Instance.CurGC != null;
        }

        /// <summary>Frames for the given game time, whatever happens.</summary>
        public static void Wait(float seconds)
        {
            // Unlike Settle, this ignores busy states. A zero or negative time runs no frame.
            float start = Time.time;
            while (Time.time - start < seconds) Engine.Frame();
        }

        private static bool GameIsBusy()
        {
            var loader = GameLoader.Instance;
            // With no level, the game itself is never busy; Settle then goes by Engine.Busy.
            if (loader == null || loader.CurGC == null) return false;
            // The computer's turn: it thinks, then plays.
            if (loader.GameIsStart && loader.CurGC.CurPlayer == Players.Player2 && loader.CurGC.CurGameState == GameState.CanMove) return true;
            // Any of these animation states means the board is still moving. Any other state,
            // including CanMove on the human's turn, counts as idle.
            switch (loader.CurGC.CurGameState)
            {
                case GameState.InSwipeAnimation:
                case GameState.InDestroyAnimation:
                case GameState.InMoveAnimation:
                case GameState.InShuffleAnimation:
                case GameState.InSkillAnimation:
                case GameState.InWinAnimationPre:
                case GameState.InWinAnimationPre0:
                case GameState.PumpkinAnimation:
                    return true;
            }
            return false;
        }

        public static string Execute(string line)
        {
            // At most two parts: the command word and everything after it. A blank line gives an
            // empty command, which falls to the help text.
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var rest = parts.Length > 1 ? parts[1].Trim() : string.Empty;
            try
            {
                switch (parts[0])
                {
                    case "show":
                        return Show(rest);
                    case "board":
                        return Board();
                    case "click":
                        // A click fails with a message if no active object has the path, or if the
                        // object sits in a closed window or cannot be tapped.
                        var target = Find(rest);
                        if (target == null) return "no object " + rest;
                        if (!Tap(target)) return "nothing to tap at " + rest;
                        Settle();
                        return Windows();
                    case "swipe":
                        return Swipe(rest);
                    case "type":
                        return Type(rest);
                    case "wait":
                        // Invariant culture, so "1.5" means one and a half everywhere. A bad
                        // number throws and comes back as "error: …". The following Settle(0) adds
                        // frames only while something is still busy.
                        Wait(float.Parse(rest, CultureInfo.InvariantCulture));
                        Settle(0);
                        return Windows();
                    default:
                        return "commands: show [path], board, click <path>, swipe <row> <col> <up|down|left|right>, type <path> <text>, wait <seconds>, quit";
                }
            }
            catch (Exception e)
            {
                // Every failure inside a command, such as a parse error in swipe or wait, becomes
                // a text reply instead of ending the player.
                return "error: " + e.Message;
            }
        }

        /// <summary>An active object by its path of names from a root object.</summary>
        public static GameObject Find(string path)
        {
            // The first segment must equal an active root's name. Each later segment takes the
            // first active direct child with that name. If a root's chain breaks, the next root of
            // the same name is tried, and the first full match wins.
            path = path.Trim().Trim('/');
            var parts = path.Split('/');
            foreach (var root in Engine.RootObjects())
            {
                if (!root.activeInHierarchy || root.name != parts[0]) continue;
                var t = root.transform;
                for (int i = 1; i < parts.Length && t != null; i++)
                    t = t.Cast<Transform>().FirstOrDefault(c => c.name == parts[i] && c.gameObject.activeInHierarchy);
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static string PathOf(GameObject go)
        {
            var names = new List<string>();
            // Walks up to the root, putting each name in front. The result is the root/…/object
            // form that Find accepts.
            for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
            return string.Join("/", names);
        }

        public static IEnumerable<SimpleWindow> OpenWindows()
        {
            // Only windows flagged active, sorted by GroupID and then Priority, so output order is
            // stable between calls.
            return Object.FindObjectsOfType<SimpleWindow>().Where(w => w.IsActive).OrderBy(w => w.GroupID).ThenBy(w => w.Priority);
        }

        private static string Windows()
        {
            return "open: " + string.Join(", ", OpenWindows().Select(w => w.WindowNameString));
        }

        private static string Show(string path)
        {
            var sb = new StringBuilder();
            // With a path, only that object's subtree is described. Without one, every open window
            // and both tutorial loaders are described.
            sb.AppendLine("scene " + SceneManager.GetActiveScene().name);
            IEnumerable<GameObject> roots;
            if (path.Length > 0)
            {
                var go = Find(path);
                if (go == null) return "no object " + path;
                roots = new[] { go };
            }
            else roots = OpenWindows().Select(w => w.gameObject)
                .Concat(Object.FindObjectsOfType<TutorLoader>().Select(t => t.gameObject))
                .Concat(Object.FindObjectsOfType<TutorLoaderMenu>().Select(t => t.gameObject));
            foreach (var root in roots) Describe(root, sb);
            return sb.ToString().TrimEnd();
        }

        private static void Describe(GameObject go, StringBuilder sb)
        {
            // An inactive object hides its whole subtree. An active object with nothing to show
            // prints no line, but its children are still visited.
            if (!go.activeInHierarchy) return;
            var what = new List<string>();
            var label = go.GetComponent<UILabel>();
            if (label != null && !string.IsNullOrEmpty(label.text)) what.Add("\"" + label.text + "\"");
            var sprite = go.GetComponent<UISprite>();
            if (sprite != null && !string.IsNullOrEmpty(sprite.spriteName))
                what.Add("sprite " + sprite.spriteName + (sprite.fillAmount < 1f ? " fill " + sprite.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : ""));
            var texture = go.GetComponent<UITexture>();
            if (texture != null && texture.mainTexture != null) what.Add("picture");
            var toggle = go.GetComponent<UIToggle>();
            if (toggle != null) what.Add(toggle.value ? "[x]" : "[ ]");
            var input = go.GetComponent<UIInput>();
            if (input != null) what.Add("input \"" + input.value + "\"");
            if (IsButton(go)) what.Add("button");
            var window = go.GetComponent<SimpleWindow>();
            if (window != null) what.Add("window " + window.WindowNameString);
            if (what.Count > 0) sb.AppendLine(PathOf(go) + ": " + string.Join(" ", what));
            foreach (Transform child in go.transform) Describe(child.gameObject, sb);
        }

        private static bool IsButton(GameObject go)
        {
            // Counts as a button if any component is one of the known button types, or its type
            // has an instance OnClick method, public or not.
            return go.GetComponents<MonoBehaviour>().Any(c => c is UIButton || c is UIEcButtonNGUI || c is UIEcButtonBaseNgui
                || c is UICloseThisWindow || c is UIButtonGameEvent || c.GetType().GetMethod("OnClick",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public) != null);
        }

        private static string Board()
        {
            var loader = GameLoader.Instance;
            if (loader == null || loader.CurGC == null) return "no level";
            var gc = loader.CurGC;
            var sb = new StringBuilder();
            sb.AppendLine("level " + loader.GetLevelName() + " " + gc.CurLevelSettings.TypeGame + ", state " + gc.CurGameState + ", player " + gc.CurPlayer);
            sb.Append(BoardConvertCopyCreate.BoardToString(gc.CurrentBoard, PrintType.Color));
            sb.Append(BoardConvertCopyCreate.BoardToString(gc.CurrentBoard, PrintType.GType));
            // The time part is left out for ByReceptTurn levels. For the others, the game timer is
            // printed to one decimal against the level's time limit.
            sb.AppendLine("score " + BoardVisualController.Instance.CurrentScore + ", turns " + gc.CurrentTurn + " of " + gc.CurLevelSettings.TurnToLoose
                + (gc.CurLevelSettings.TypeGame == GameTypes.ByReceptTurn ? "" : ", time " + ((float)gc.GameTimer).ToString("0.0", CultureInfo.InvariantCulture) + " of " + gc.CurLevelSettings.TimeToLoose));
            sb.AppendLine("goals: " + string.Join(", ", gc.FirstRecipe.Select(r => r.ParamItem.GType + " " + r.ParamItem.GColor + " " + r.CountItem + " left")));
            // Only ByAIRecipeAI levels give the computer goals of its own.
            if (gc.CurLevelSettings.TypeGame == GameTypes.ByAIRecipeAI)
                sb.AppendLine("computer's goals: " + string.Join(", ", gc.SecondRecipe.Select(r => r.ParamItem.GType + " " + r.ParamItem.GColor + " " + r.CountItem + " left")));
            return sb.ToString().TrimEnd();
        }

        /// <summary>A tap on the object, unless it is in a window that is not open. The board's pieces lie
        /// under the widget that catches touches on the board, so a tap on one of them lands on that
        /// widget, at the piece.</summary>
        private static bool Tap(GameObject target)
        {
            // A piece on the board, when a catcher exists, is pressed and released on the catcher
            // at the piece's world position, and this always reports true. Anything else goes to
            // UICamera.Click, whose result is returned.
            if (InShutWindow(target)) return false;
            var catcher = Object.FindObjectOfType<UIBoardClickCatcher>();
            if (catcher == null || (target.GetComponent<GemMono>() == null && target.GetComponent<TileMono>() == null))
                return UICamera.Click(target);
            UICamera.Press(catcher.gameObject, target.transform.position);
            UICamera.Release();
            return true;
        }

        /// <summary>Whether the object is in a window that is not open: it sits off the screen, where no
        /// touch or typing lands.</summary>
        private static bool InShutWindow(GameObject go)
        {
            // Looks at the object and its parents; one inactive window anywhere up the chain is
            // enough.
            return go.GetComponentsInParent<SimpleWindow>().Any(w => !w.IsActive);
        }

        /// <summary>A finger pressed on the tile, dragged one tile in each direction given, and lifted.</summary>
        private static string Swipe(string args)
        {
            // Takes row, column, then one or more directions. For example, "2 3 right down"
            // presses at (2,3), drags to (2,4), then to (3,4), and releases. Row and column that
            // fail to parse throw before any press.
            var a = args.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length < 3) return "swipe <row> <col> <up|down|left|right> [more directions]";
            int row = int.Parse(a[0]), col = int.Parse(a[1]);
            var catcher = Object.FindObjectOfType<UIBoardClickCatcher>();
            if (catcher == null) return "no board";
            UICamera.Press(catcher.gameObject, TileCentre(catcher, row, col));
            foreach (var dir in a.Skip(2))
            {
                switch (dir)
                {
                    case "up": row--; break;
                    case "down": row++; break;
                    case "left": col--; break;
                    case "right": col++; break;
                    // Releases before returning, so an unknown direction never leaves the finger
                    // down.
                    default: UICamera.Release(); return "direction: up, down, left or right";
                }
                UICamera.DragTo(TileCentre(catcher, row, col));
            }
            UICamera.Release();
            Settle();
            return Board();
        }

        /// <summary>The world point of a tile's centre on the catcher widget that covers the board.</summary>
        public static Vector3 TileCentre(UIBoardClickCatcher catcher, int row, int col)
        {
            // Corner 0 of the catcher's widget is taken as the board's bottom-left, and row 0 as
            // the top row. With 9 rows and size 80, tile (0,2) lies at x = corner.x + 2.5·80 =
            // +200 and y = corner.y + 8.5·80 = +680, before the catcher's transform turns it into
            // a world point.
            int size = BoardVisualController.Instance.TileSize;
            var board = GameLoader.Instance.CurGC.CurrentBoard;
            var corner = catcher.WidgetCather.localCorners[0];
            var local = new Vector3(corner.x + (col + 0.5f) * size, corner.y + (board.GetLength(0) - row - 0.5f) * size, 0);
            return catcher.transform.TransformPoint(local);
        }

        private static string Type(string args)
        {
            // Tries ever longer word prefixes as the path, so paths with spaces still work. The
            // first prefix naming an object with a UIInput wins, and the remaining words become
            // its text. For example, "Popups/Name Box/Input hi there" finds the input at three
            // words and types "hi there".
            var words = args.Split(' ');
            for (int i = 1; i <= words.Length; i++)
            {
                var go = Find(string.Join(" ", words.Take(i)));
                var input = go == null ? null : go.GetComponent<UIInput>();
                if (input == null) continue;
                if (InShutWindow(go)) return "nothing to type at " + string.Join(" ", words.Take(i));
                // Click first, then set the value and submit, as a user would focus the field
                // before typing.
                UICamera.Click(go);
                input.value = string.Join(" ", words.Skip(i));
                input.Submit();
                // Done typing: the keyboard closes and the input loses the focus.
                input.isSelected = false;
                Settle();
                // Answers with the subtree of the input just typed into.
                return Show(PathOf(go.transform.root.gameObject == go ? go : go));
            }
            return "no input at " + args;
        }
    }
}
