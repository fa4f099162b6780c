/*
 * Builds developer tools for a match-3 game and hooks them into a debug window. On Start, if the
 * config approves admin access and the debug window is a UIWindowDebug, it registers buttons that
 * call into the current game controller, broadcast Messenger events, switch windows or run timing
 * loops. Other methods combine AI simulation result files into a per-level win/loss table, and
 * write or read the current session as JSON, BinaryFormatter or BSON. Immediate-mode GUI panels
 * have buttons that change the tab, iteration and size counters. Static builders fill small
 * hand-made gem boards, and ManCreate wraps one of them into a SessionStackTrace through default
 * LevelSettings.
 */
using Match3.Debugging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Extensions;
using JsonDotNet.Extras.CustomConverters;
using Match3;
using Button = UnityEngine.UI.Button;

namespace Assets.Scripts.Match3.Tests
{
    /// <summary>
    /// A MonoBehaviour, so Unity calls Start once the component is enabled in a scene; everything
    /// else runs from button callbacks or GUI methods.
    /// </summary>
    public class TestsController : MonoBehaviour
    {
        #region Local Vars

        /// <summary>
        /// Iteration counter changed by the ×10 and ÷10 buttons in view_tab1; integer division
        /// means 1 / 10 gives 0, and from 0 multiplying by 10 keeps it at 0.
        /// </summary>
        int _iterationCount = 1;
        /// <summary>
        /// Size counter shown in button labels as _size + 1, so the default 7 reads as "UNHIDE8"
        /// and "HIDE8"; the size buttons step it by one with no bounds.
        /// </summary>
        int _size = 7;
        /// <summary>
        /// Tab selector: the UNHIDE buttons set 0, HIDE sets 1 and AI TAB sets 2.
        /// </summary>
        int _tab = 1;
        private int _turnsDel;

        /// <summary>
        /// One flag shared by all four camera buttons: each press flips it and sends the new value,
        /// so after CamParticle sends true, the next press of CamModels sends false.
        /// </summary>
        private bool _stateCamera;

        #endregion
        public List<GemFlag[,]> BRGLF = new List<GemFlag[,]>();
        /// <summary>
        /// Static, so all instances share one list; the Print to Console button reads element 0 and
        /// throws if the list is empty.
        /// </summary>
        public static List<Gem[,]> BRGL = new List<Gem[,]>();

        #region Built-in methods

        void SpeedUpdate()
        {
        }

        // Use this for initialization
        void Start()
        {
            ConfigGame config = ConfigManager.GetConfig();
            // Without admin approval the method returns before touching the debug window, so no
            // buttons are registered at all.
            if (!config.AdminIsApproved())
            {
                return;
            }
            SpeedUpdate();

            var win = WindowManager.instance.GetWindowByName(WindowNames.DebugWindow);

            // The as cast turns both a missing window and a window of another type into null,
            // which ends setup on the next check.
            UIWindowDebug windw = win as UIWindowDebug;

            if (windw == null)
            {
                return;
            }


            // A method group binds to the CurGC instance that exists now; if the game controller
            // is later replaced, this button still calls the old one. The lambdas below instead
            // re-read GameLoader.Instance.CurGC on each click.
            System.Action action = GameLoader.Instance.CurGC.PrintCurLevel;
            windw.RegisterNewButton("Other", "Print To Console", "Print Level To Console", action);

            action = SwitchView;
            windw.RegisterNewButton("Other", "FPS", "Enable/Disable FPS", action);

            action = () => Messenger.Broadcast(GameEvents.ToggleEditMode.ToString());
            windw.RegisterNewButton("Other", "Edit Mode", "Switch to Edit Level Mode", action);

            action = GenerateAiResults;
            windw.RegisterNewButton("Other", "AI Results", "Generate Results", action);

            action = () =>
            {
                WindowManager.instance.CloseWindow(WindowNames.DebugWindow);
                WindowManager.instance.OpenWindow(WindowNames.AIWindow);
            };
            windw.RegisterNewButton("Other", "AI WINDOW", "AI WINDOW", action);




            //params of game play
            action = GameLoader.Instance.CurGC.ShuffleBoard;
            // Like the print button, ShuffleBoard was bound to the controller instance present
            // when Start ran.
            windw.RegisterNewButton("Game", "Shuffle Board", "Shuffle Current Board", action);

            // The lambda reads GameLoader.Instance.CurGC at click time and passes a fixed 30.
            action = () => GameLoader.Instance.CurGC.AddTurnsToContinue(30);
            windw.RegisterNewButton("Game", "Add Turns", "Добавляет 30 ходов для продолжения", action);

            // Also resolved at click time; 180 is the fixed value passed to AddTimeToContinue.
            action = () => GameLoader.Instance.CurGC.AddTimeToContinue(180);
            windw.RegisterNewButton("Game", "Add Time", "Добавляет 3 минуты для продолжения", action);


            //time settings
            action = () =>
            {
                // UpdateInt and SetInt receive the same key and value; the increase and normal
                // buttons differ only in which Eprefs method is called, and each then calls
                // SpeedUpdate.
                Eprefs.UpdateInt(SK.EditorSpeed, 1);
                SpeedUpdate();
            };
            windw.RegisterNewButton("Game", "SPEED INCREASE", "GAME SPEED INCREASE", action);

            action = () =>
            {
                Eprefs.SetInt(SK.EditorSpeed, 1);

                SpeedUpdate();

            };
            windw.RegisterNewButton("Game", "SPEED NORMAL", "GAME SPEED NORMAL", action);

            //Bugs
            action = () =>
            {
                // The save name carries the time down to the minute with the 12-hour hh specifier,
                // so two saves in the same minute, or at the same clock time twelve hours apart on
                // the same day, get the same name.
                Messenger.Broadcast(GameEvents.SaveLocalSession.ToString(), "debug_" + DateTime.Now.ToString("yyyy_MM_dd hh mm"));
            };
            windw.RegisterNewButton("Bug", "Save Session AUTO", "Сохраняет всю сессию для воспроизведения бага c автоименем", action);


            action = () =>
            {
                // Closes the window registered under the literal name "Bug" and opens the session
                // window; unlike the Edit Mode button, this path broadcasts no ToggleEditMode
                // event.
                WindowManager.instance.CloseWindow("Bug");
                WindowManager.instance.OpenWindow(WindowNames.Session);
            };
            windw.RegisterNewButton("Bug", "Debug No EditMode", "Открывает меню загрузки сохранения уровней без установки фалага EditMode", action);

            //Tests
            action = TestList;
            // The two lookup tests share a description and run the same workload on different
            // collections, so their logged times can be compared directly.
            windw.RegisterNewButton("Perfomance", "Test list", "Test list vs hashSet", action);
            action = TestHashSet;
            windw.RegisterNewButton("Perfomance", "Test hashSet", "Test list vs hashSet", action);

            action = TestMillionCopy;
            // The three copy tests each make 10,000 Gem copies from one freshly constructed Gem;
            // none of them times itself or logs anything.
            windw.RegisterNewButton("Perfomance", "Test 10k copy of Gem", "Тест копирования 10000 гемов", action);

            action = TestMillionSerrialize;
            windw.RegisterNewButton("Perfomance", "Test 10k copy slz of Gem", "Тест копирования 10000 гемов через сериализацию System.Serialize", action);

            action = TestMillionJSSerrialize;
            windw.RegisterNewButton("Perfomance", "Test 10k copy JSON slz of Gem", "Тест копирования 10000 гемов через сериализацию JSON", action);

            // All four camera buttons go through CamaraSwitcher, which flips the one shared
            // _stateCamera flag.
            action = () => CamaraSwitcher(CameraNames.Particles);
            windw.RegisterNewButton("Perfomance", "CamParticle", "On Off", action);

            action = () => CamaraSwitcher(CameraNames.Model3D);
            windw.RegisterNewButton("Perfomance", "CamModels", "On Off", action);

            action = () => CamaraSwitcher(CameraNames.MaskNGUI);
            windw.RegisterNewButton("Perfomance", "CamMask", "On Off", action);

            action = () => CamaraSwitcher(CameraNames.SecondNGUI);
            windw.RegisterNewButton("Perfomance", "CamSNGUI", "On Off", action);

        }

        #endregion


        #region Ai Result Methods

        /// <summary>
        /// Gathers per-level AI results for level ids 1 to 100 from the simulated folder under
        /// persistentDataPath, skips levels whose file is absent, and appends one line per found
        /// level to allresluts.
        /// </summary>
        private void GenerateAiResults()
        {

            string dir = Application.persistentDataPath + "/simulated/";
            List<ResultOfAI> resOfAi = new List<ResultOfAI>();

            // Level ids start at 1 and include 100; AccumulateData returns null when that level's
            // result file is missing, and the continue drops it.
            for (int i = 1; i <= 100; i++)
            {
                ResultOfAI res = AccumulateData(dir, i);
                if (res == null) continue;
                resOfAi.Add(res);
            }


            // The combined file has no extension and sits beside the per-level result files.
            string path = dir + "allresluts";

            StreamWriter writer;
            // An existing file is appended to rather than replaced, so repeated runs add another
            // block of lines after the earlier ones.
            if (!File.Exists(path))
            {
                writer = File.CreateText(path);
            }
            else
            {
                writer = File.AppendText(path);
            }


            foreach (ResultOfAI resultOfAi in resOfAi)
            {
                // Lines come out in ascending level id, the order the loop found them.
                writer.WriteLine(resultOfAi.ToFileStr());
            }

            // Closing flushes the StreamWriter's buffered lines into the file.
            writer.Close();

            Debug.Log("Turns del " + _turnsDel);

        }

        /// <summary>
        /// Win/loss tally for one level. Percentages divide by wins + looses as floats, so a level
        /// with no runs gives 0/0, which is NaN rather than an exception.
        /// </summary>
        public class ResultOfAI
        {
            public int lvl;
            public int wins;
            public int looses;

            public string ToFileStr()
            {
                // Example: wins 3, looses 1 gives 3 / 4 * 100 = 75.
                var win = (float)wins / (float)(looses + wins) * 100;

                // Fields come out as level; loss percent; win percent; wins; looses. The 0,##
                // format has no decimal part, so percents are rounded to whole numbers: 25 and 75
                // for the example, or 33 and 67 for 2 wins and 1 loss.
                return string.Format("{3}; {4:0,##}; {0:0,##}; {1}; {2}", win, wins, looses, lvl, 100f - win);
            }

            public override string ToString()
            {
                // Unlike ToFileStr, the win percentage here uses default float formatting, so 2
                // wins of 3 prints as 66.66667.
                return string.Format("level {3} wins {0}% win {1} loos {2}",
                        (float)wins / (float)(looses + wins) * 100, wins, looses, lvl);
            }
        }

        /// <summary>
        /// Reads the AI output for level i and counts each run as a win or a loss against the turn
        /// limit that CheckForUserWin derives from the level's settings.
        /// </summary>
        private ResultOfAI AccumulateData(string dirPath, int i)
        {
            string path = dirPath + "RecursiveBrutForce_" + i;

            // Returning before loading anything lets GenerateAiResults skip levels that have no
            // result file.
            if (!File.Exists(path)) return null;
            // The level is loaded by the same numeric id as the file suffix, so file
            // RecursiveBrutForce_5 is checked against level 5.
            SessionStackTrace session = LoadServerLevels.Instance.LoadLevelDataById(i);
            StreamReader reader = File.OpenText(path);
            int loosesCount = 0;
            int winsCount = 0;


            // Runs whose turn count is above this value count as losses; counts equal to or below
            // it count as wins.
            int winTurnCount = AIControllerV2.CheckForUserWin(session.LvlSettings);

            // Each line holds one run's turn count first ("turns;scorePreWin;score", as the AI
            // writes it). Peek returns -1 at end of stream, which stops the loop.
            while (reader.Peek() >= 0)
            {
                int ovalue;
                // TryParse leaves ovalue at 0 when the first field isn't a number, and that 0 then
                // goes through the same comparison as a real count.
                int.TryParse(reader.ReadLine().Split(';')[0], out ovalue);
                // -1 is counted as a loss without comparing it to the turn limit.
                if (ovalue == -1)
                {
                    loosesCount++;
                    continue;
                }

                // Example with winTurnCount 20: a line starting 18 is a win, 20 is a win, 25 is a
                // loss.
                if (ovalue > winTurnCount)
                {
                    loosesCount++;
                }
                else
                    winsCount++;
            }

            // Counts go into the result even when both are zero, in which case its percentages
            // come out as NaN.
            var resultOfAi = new ResultOfAI { lvl = i, looses = loosesCount, wins = winsCount };

            Debug.Log(resultOfAi.ToString());

            return resultOfAi;
        }
        #endregion

        /// <summary>
        /// Flips the shared flag and broadcasts it with the chosen camera name, so listeners get
        /// the camera and the on/off state as two arguments.
        /// </summary>
        private void CamaraSwitcher(CameraNames cName)
        {
            _stateCamera = !_stateCamera;
            Messenger.Broadcast(GameEvents.CameraToggle.ToString(), cName, _stateCamera);
        }
        #region Perfomance Tests

        /// <summary>
        /// Times 1,000,000 Contains calls on a 10-item List for GemTypes.Base, which the list does
        /// not hold, so each call scans all 10 entries.
        /// </summary>
        void TestList()
        {
            Action a = () => 
               {
            var list = new List<GemTypes>()
            {GemTypes.Chocolate, GemTypes.Chocolate2, GemTypes.Block,   GemTypes.Chocolate3, GemTypes.Chocolate4, GemTypes.Chocolate5, GemTypes.Chocolate6, GemTypes.Chocolate7, GemTypes.Food, GemTypes.BlockChest};
            bool b = false;

            for (int i = 0; i < 1000000; i++)
            {
                b = list.Contains(GemTypes.Base);
            }
                   
               };


            // TimeCheck runs the action and its float result is logged as is; the list is built
            // inside the action, so its construction is part of the timing.
            float  timer  = TormenexStatic.TimeCheck(a);

            Debug.Log(timer);
        }
        /// <summary>
        /// Same items and lookup as TestList but on a HashSet, so each Contains is a hash lookup
        /// instead of a scan; the set is also built inside the timed action.
        /// </summary>
        void TestHashSet()
        {
            Action a = () => 
               {
            var list =  new HashSet<GemTypes>() {
               GemTypes.Chocolate, GemTypes.Chocolate2, GemTypes.Block,   GemTypes.Chocolate3, GemTypes.Chocolate4, GemTypes.Chocolate5, GemTypes.Chocolate6, GemTypes.Chocolate7, GemTypes.Food, GemTypes.BlockChest};
            bool b = false;

            for (int i = 0; i < 1000000; i++)
            {
                b = list.Contains(GemTypes.Base);
            }
                   
               };

            float timer = TormenexStatic.TimeCheck(a);

            Debug.Log(timer);
        }
     

        /// <summary>
        /// Copies one default Gem's properties into 10,000 new Gems through CopyProperties; each
        /// copy is dropped after the call.
        /// </summary>
        void TestMillionCopy()
        {
            Gem gem = new Gem();

            for (int i = 0; i < 10000; i++)
            {
                Gem g = new Gem();
                g.CopyProperties(gem);
            }

        }

        /// <summary>
        /// Clones one default Gem 10,000 times with TormenexStatic.CloneJson and drops each clone.
        /// </summary>
        void TestMillionSerrialize()
        {
            Gem gem = new Gem();
            for (int i = 0; i < 10000; i++)
            {
                Gem g2 = TormenexStatic.CloneJson(gem);
            }

        }

        /// <summary>
        /// Runs the same CloneJson loop as TestMillionSerrialize.
        /// </summary>
        void TestMillionJSSerrialize()
        {
            Gem gem = new Gem();
            for (int i = 0; i < 10000; i++)
            {
                Gem g2 = TormenexStatic.CloneJson(gem); ;
            }

        }

        #endregion

        /// <summary>
        /// Sends the current game controller's session to whatever listens for LoadSessionToUI.
        /// </summary>
        private void LoadCurSessionToView()
        {
            LoadSessionToView(GameLoader.Instance.CurGC.Session);
        }
        void LoadSessionToView(SessionStackTrace s)
        {
            Messenger.Broadcast(GameEvents.LoadSessionToUI.ToString(), s);
        }

        private void TestF(string q)
        {
            Debug.Log("TestF " + q);
        }
        /// <summary>
        /// The number is prefixed with no separator, so z 3 and q "a" print "3TestF a".
        /// </summary>
        private void TestF(string q, int z)
        {
            Debug.Log(z + "TestF " + q);
        }


        #region Support functions


        /// <summary>
        /// Allocates an x by y grid whose cells hold TileTypes' default value; x is the first index
        /// and y the second.
        /// </summary>
        public TileTypes[,] CreateBoardTiles(int x, int y)
        {
            return new TileTypes[x, y];
        }

        #endregion

        #region Prefomance


        /// <summary>
        /// Yields once and ends; q is not read. StartCoroutine runs it up to this yield before
        /// returning to the caller.
        /// </summary>
        IEnumerator PrefomanceTest(int q)
        {

            yield return null;
        }



        #endregion






        void SwitchView()
        {
            // EcFPS.Activated is static, so the FPS button flips one shared state.
            EcFPS.Activated = !EcFPS.Activated;
        }
        /// <summary>
        /// Immediate-mode GUI panel: each GUI.Button call draws the button and returns true only in
        /// the event where it was clicked, so this has to run during an OnGUI pass to respond.
        /// </summary>
        void view_tabAI()
        {
            if (GUI.Button(new Rect(0, 0, 50, 50), "UNHIDE" + (_size + 1)))
            {
                _tab = 0;
            }

            // Each format has a write and a read button; the writes use the default session file
            // name, which is the only name DeSerialize reads.
            if (GUI.Button(new Rect(300, 0, 100, 50), "Serialize json"))
            {
                Serialize("json");
            }
            if (GUI.Button(new Rect(300, 50, 100, 50), "DeSer json"))
            {
                DeSerialize("json");
            }
            if (GUI.Button(new Rect(300, 100, 100, 50), "Serialize unity"))
            {
                Serialize("unity");
            }
            if (GUI.Button(new Rect(300, 150, 100, 50), "DeSer unity"))
            {
                DeSerialize("unity");
            }
            if (GUI.Button(new Rect(300, 200, 100, 50), "Serialize bson"))
            {
                Serialize("bson");
            }
            if (GUI.Button(new Rect(300, 250, 100, 50), "DeSer bson"))
            {
                DeSerialize("bson");
            }

            if (GUI.Button(new Rect(300, 300, 100, 50), "Loop"))
            {
                // Writes the current session nine times, for i from 0 to 8, to TestLvl_i_JSON.dat;
                // the session is the same each time, only the file name changes.
                for (int i = 0; i <= 8; i++)
                {
                    Debug.Log("Try Load Level " + i);

                    Serialize("json", "TestLvl_" + i + "_");

                }

            }
        }


        /// <summary>
        /// Writes GameLoader.Instance.CurGC.Session to a file under persistentDataPath in the
        /// chosen format. The name is fname plus a format suffix, so the default gives
        /// sessionJSON.dat; a typeSer matching no case writes nothing.
        /// </summary>
        void Serialize(string typeSer, string fname = "session")
        {

            // All three paths are built, but only the one for the chosen format is used.
            string path = Application.persistentDataPath + "/" + fname + "Unity.dat";
            string pathBSON = Application.persistentDataPath + "/" + fname + "BSON.dat";
            string pathJSON = Application.persistentDataPath + "/" + fname + "JSON.dat";

            switch (typeSer)
            {
                case "json":
                    // DeSerialize passes the same two converters to DeserializeObject, so reading
                    // handles those values the same way writing did.
                    string sda = JsonConvert.SerializeObject(GameLoader.Instance.CurGC.Session,
                        new ObscuredIntConverter(),
                        new ObscuredFloatConverter());

                    Debug.Log(GameLoader.Instance.CurGC.Session.LvlSettings);

                    // CreateText replaces any existing file of that name.
                    StreamWriter writer = File.CreateText(pathJSON);
                    writer.WriteLine(sda);
                    writer.Close();

                    break;
                case "unity":

                    BinaryFormatter bf = new BinaryFormatter();
                    // FileMode.Create truncates an existing file, so each write replaces the
                    // previous binary session.
                    FileStream file = File.Open(path, FileMode.Create);
                    bf.Serialize(file, GameLoader.Instance.CurGC.Session);
                    file.Close();

                    break;
                case "bson":

                    FileStream file2 = File.Open(pathBSON, FileMode.Create);
                    // Disposing the BsonWriter at the end of the using block finishes the BSON
                    // output before the stream is closed.
                    using (var writer2 = new Newtonsoft.Json.Bson.BsonWriter(file2))
                    {
                        var serializer = new JsonSerializer();
                        serializer.Serialize(writer2, GameLoader.Instance.CurGC.Session);
                    }

                    file2.Close();
                    break;

            }


        }

        /// <summary>
        /// Reads a session written by Serialize with the default name and logs its LvlSettings; the
        /// object is not kept. Files written under another fname, as the Loop button does, are not
        /// read here.
        /// </summary>
        void DeSerialize(string typeSer)
        {

            string path = Application.persistentDataPath + "/sessionUnity.dat";

            string pathBSON = Application.persistentDataPath + "/sessionBSON.dat";

            string pathJSON = Application.persistentDataPath + "/sessionJSON.dat";


            switch (typeSer)
            {
                case "json":

                    // ReadAllText throws when the file doesn't exist, as do the File.Open calls
                    // with FileMode.Open below.
                    string sda = File.ReadAllText(pathJSON);


                    SessionStackTrace M = JsonConvert.DeserializeObject<SessionStackTrace>(sda,
                        new ObscuredIntConverter(),
                        new ObscuredFloatConverter());

                    Debug.Log(M.LvlSettings);

                    break;
                case "unity":


                    FileStream filex = File.Open(path, FileMode.Open);

                    BinaryFormatter bfx = new BinaryFormatter();
                    // The cast needs the stored object to be a SessionStackTrace; anything else
                    // throws InvalidCastException.
                    SessionStackTrace H = (SessionStackTrace)bfx.Deserialize(filex);
                    filex.Close();

                    Debug.Log(H.LvlSettings);

                    break;
                case "bson":

                    FileStream file2z = File.Open(pathBSON, FileMode.Open);

                    using (var reader = new Newtonsoft.Json.Bson.BsonReader(file2z))
                    {
                        var serializer = new JsonSerializer();
                        var M2 = serializer.Deserialize<SessionStackTrace>(reader);


                        Debug.Log(M2.LvlSettings);
                    }

                    break;

            }

        }

        /// <summary>
        /// Second panel with only the UNHIDE button, which sets _tab to 0.
        /// </summary>
        void view_tab2()
        {
            if (GUI.Button(new Rect(0, 0, 50, 50), "UNHIDE" + (_size + 1)))
            {
                _tab = 0;
            }
        }
        /// <summary>
        /// Main test panel: a column of timing buttons, counters for iterations and size, and board
        /// tools that read BRGL or the current game.
        /// </summary>
        void view_tab1()
        {


            // Each name's index is what PrefomanceTest receives, matching the trailing numbers.
            string[] tf_names = {
                                "Create Class \nMatrix",          //0
                                "Find First \n in cMatrix",         //1
                                "Destroy logic \n in cMatrix",      //2
                                "Destroy Cicl",                     //3
                                "Find Matches" //4
                            };





            for (int i = 0; i < tf_names.Length; i++)
            {

                if (GUI.Button(new Rect(0, i * 100, 150, 75), tf_names[i]))
                {
                    // The fixed epoch cancels out when the two timestamps are subtracted, so d is
                    // just elapsed seconds; since StartCoroutine returns at the coroutine's first
                    // yield, d covers only that part.
                    System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
                    double timestamp1 = (System.DateTime.UtcNow - epochStart).TotalSeconds;
                    StartCoroutine(PrefomanceTest(i));
                    double timestamp2 = (System.DateTime.UtcNow - epochStart).TotalSeconds;
                    double d = timestamp2 - timestamp1;
                    Debug.Log(tf_names[i] + " " + d);
                }

            }



            // Labels preview the result: with _iterationCount 100, the buttons read "to 10" and
            // "to 1000".
            if (GUI.Button(new Rect(150, 0, 150, 75), "/10 iter\n to " + _iterationCount / 10))
            {
                _iterationCount /= 10;
            }
            if (GUI.Button(new Rect(150, 100, 150, 75), "*10 iter\n to " + _iterationCount * 10))
            {
                _iterationCount *= 10;
            }

            // No bound is applied in either direction; _size only feeds the labels in these
            // panels.
            if (GUI.Button(new Rect(150, 200, 150, 75), "Matrix size\n to " + (_size - 1)))
            {
                _size -= 1;
            }
            if (GUI.Button(new Rect(150, 300, 150, 75), "Matrix size\n to " + (_size + 1)))
            {
                _size += 1;
            }

            if (GUI.Button(new Rect(150, 400, 150, 75), "AI TAB"))
            {
                _tab = 2;
            }


            // Calls ManCreate with the default 0, which builds from ManCreateMatrix; the returned
            // session is discarded.
            if (GUI.Button(new Rect(300, 0, 150, 75), "Manual Create"))
            {
                ManCreate();
            }

            if (GUI.Button(new Rect(300, 100, 150, 75), "Draw [0]"))
            {
            }


            if (GUI.Button(new Rect(300, 200, 150, 75), "Print to Console"))
            {
                // Prints the first board in the static BRGL list in four views; an empty list
                // throws here.
                Debug.Log(BRGL[0].BoardToString(PrintType.Destroy));
                Debug.Log(BRGL[0].BoardToString(PrintType.Color));
                Debug.Log(BRGL[0].BoardToString(PrintType.GType));
                Debug.Log(BRGL[0].BoardToString(PrintType.Swapabe));
            }

            if (GUI.Button(new Rect(300, 300, 150, 75), "Shuffle"))
            {
                Gem[,] gems;
                Tile[,] ttls;

                // Fetches the current gems and tiles into locals only; nothing is shuffled or
                // stored.
                GameLoader.Instance.CurGC.GetCurrentBoard(out gems, out ttls);
            }

            if (GUI.Button(new Rect(300, 400, 150, 75), "HIDE" + (_size + 1)))
            {
                _tab = 1;
            }

        }





        /// <summary>
        /// Board 0 and the default in ManCreate: both outputs are null, so the LevelSettings
        /// receives null Tiles and BoardGems.
        /// </summary>
        private static void ManCreateMatrix(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = null; boardGems = null;
        }
        /// <summary>
        /// Each builder allocates tiles first and sizes the gem grid from it with GetLength, so
        /// Tile[2, 2] gives a 2 by 2 boardGems.
        /// </summary>
        private static void ManCreateMatrixSmallBorder2(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = new Tile[2, 2];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.Color1, GemTypes.Base);
            boardGems[0, 1] = new Gem(0, 1, GemColor.Color5, GemTypes.Base);
            boardGems[1, 0] = new Gem(1, 0, GemColor.Color4, GemTypes.Base);
            boardGems[1, 1] = new Gem(1, 1, GemColor.Color1, GemTypes.Base);
        }
        /// <summary>
        /// All four cells get a Nothing-type gem built with the same arguments.
        /// </summary>
        private static void ManCreateMatrixSmallBorder(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = new Tile[2, 2];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.Color1, GemTypes.Nothing);
            boardGems[0, 1] = new Gem(0, 0, GemColor.Color1, GemTypes.Nothing);
            boardGems[1, 0] = new Gem(0, 0, GemColor.Color1, GemTypes.Nothing);
            boardGems[1, 1] = new Gem(0, 0, GemColor.Color1, GemTypes.Nothing);
        }
        /// <summary>
        /// A 4 by 5 board mixing Base gems with Nothing cells and one Diag, Row and Col gem; the
        /// first two Gem arguments repeat the array indices.
        /// </summary>
        private static void ManCreateMatrix2(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = new Tile[4, 5];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.Color1, GemTypes.Base);
            boardGems[0, 1] = new Gem(0, 1, GemColor.Color1, GemTypes.Base);
            boardGems[0, 2] = new Gem(0, 2, GemColor.Color2, GemTypes.Base);
            boardGems[0, 3] = new Gem(0, 3, GemColor.Color5, GemTypes.Base);
            boardGems[0, 4] = new Gem(0, 4, GemColor.Color5, GemTypes.Base);

            boardGems[1, 0] = new Gem(1, 0, GemColor.Color4, GemTypes.Base);
            boardGems[1, 1] = new Gem(1, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[1, 2] = new Gem(1, 2, GemColor.Color5, GemTypes.Base);
            boardGems[1, 3] = new Gem(1, 3, GemColor.Color5, GemTypes.Base);
            boardGems[1, 4] = new Gem(1, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[2, 0] = new Gem(2, 0, GemColor.Color6, GemTypes.Base);
            boardGems[2, 1] = new Gem(2, 1, GemColor.Color3, GemTypes.Diag);
            boardGems[2, 2] = new Gem(2, 2, GemColor.Color1, GemTypes.Row);
            boardGems[2, 3] = new Gem(2, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[2, 4] = new Gem(2, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[3, 0] = new Gem(3, 0, GemColor.Color1, GemTypes.Col);
            boardGems[3, 1] = new Gem(3, 1, GemColor.Color1, GemTypes.Base);
            boardGems[3, 2] = new Gem(3, 2, GemColor.Color4, GemTypes.Base);
            boardGems[3, 3] = new Gem(3, 3, GemColor.Color2, GemTypes.Base);
            boardGems[3, 4] = new Gem(3, 4, GemColor.Color5, GemTypes.Base);

        }
        /// <summary>
        /// Row 0 matches ManCreateMatrix2; row 1 has Nothing cells at columns 1 to 3 between two
        /// Base gems.
        /// </summary>
        private static void ManCreateMatrixemptyTiles(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = new Tile[4, 5];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.Color1, GemTypes.Base);
            boardGems[0, 1] = new Gem(0, 1, GemColor.Color1, GemTypes.Base);
            boardGems[0, 2] = new Gem(0, 2, GemColor.Color2, GemTypes.Base);
            boardGems[0, 3] = new Gem(0, 3, GemColor.Color5, GemTypes.Base);
            boardGems[0, 4] = new Gem(0, 4, GemColor.Color5, GemTypes.Base);

            boardGems[1, 0] = new Gem(1, 0, GemColor.Color4, GemTypes.Base);
            boardGems[1, 1] = new Gem(1, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[1, 2] = new Gem(1, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[1, 3] = new Gem(1, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[1, 4] = new Gem(1, 4, GemColor.Color6, GemTypes.Base);

            boardGems[2, 0] = new Gem(2, 0, GemColor.Color6, GemTypes.Base);
            boardGems[2, 1] = new Gem(2, 1, GemColor.Color3, GemTypes.Diag);
            boardGems[2, 2] = new Gem(2, 2, GemColor.Color1, GemTypes.Col);
            boardGems[2, 3] = new Gem(2, 3, GemColor.Color6, GemTypes.Base);
            boardGems[2, 4] = new Gem(2, 4, GemColor.Color5, GemTypes.Base);

            boardGems[3, 0] = new Gem(3, 0, GemColor.Color1, GemTypes.Col);
            boardGems[3, 1] = new Gem(3, 1, GemColor.Color1, GemTypes.Base);
            boardGems[3, 2] = new Gem(3, 2, GemColor.Color4, GemTypes.Base);
            boardGems[3, 3] = new Gem(3, 3, GemColor.Color2, GemTypes.Base);
            boardGems[3, 4] = new Gem(3, 4, GemColor.Color6, GemTypes.Base);
        }
        /// <summary>
        /// Rows 0 and 1 hold gems, some with RandomColor; rows 2 to 6 are all Nothing, leaving five
        /// empty rows below the top two.
        /// </summary>
        private static void ManCreateMatrixemptyTiles3(out Tile[,] tiles, out Gem[,] boardGems)
        {
            // The assignments below index up to row 6 and column 4, so the board is 7 by 5.
            tiles = new Tile[7, 5];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.RandomColor, GemTypes.Base);
            boardGems[0, 1] = new Gem(0, 1, GemColor.RandomColor, GemTypes.Base);
            boardGems[0, 2] = new Gem(0, 2, GemColor.RandomColor, GemTypes.Base);
            boardGems[0, 3] = new Gem(0, 3, GemColor.Color5, GemTypes.Base);
            boardGems[0, 4] = new Gem(0, 4, GemColor.Color5, GemTypes.Base);

            boardGems[1, 0] = new Gem(1, 0, GemColor.Color4, GemTypes.Base);
            boardGems[1, 1] = new Gem(1, 1, GemColor.Color5, GemTypes.Base);
            boardGems[1, 2] = new Gem(1, 2, GemColor.RandomColor, GemTypes.Base);
            boardGems[1, 3] = new Gem(1, 3, GemColor.Color5, GemTypes.Base);
            boardGems[1, 4] = new Gem(1, 4, GemColor.Color6, GemTypes.Base);


            boardGems[2, 0] = new Gem(2, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[2, 1] = new Gem(2, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[2, 2] = new Gem(2, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[2, 3] = new Gem(2, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[2, 4] = new Gem(2, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[3, 0] = new Gem(3, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[3, 1] = new Gem(3, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[3, 2] = new Gem(3, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[3, 3] = new Gem(3, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[3, 4] = new Gem(3, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[4, 0] = new Gem(4, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[4, 1] = new Gem(4, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[4, 2] = new Gem(4, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[4, 3] = new Gem(4, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[4, 4] = new Gem(4, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[5, 0] = new Gem(5, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[5, 1] = new Gem(5, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[5, 2] = new Gem(5, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[5, 3] = new Gem(5, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[5, 4] = new Gem(5, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[6, 0] = new Gem(6, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[6, 1] = new Gem(6, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[6, 2] = new Gem(6, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[6, 3] = new Gem(6, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[6, 4] = new Gem(6, 4, GemColor.NoColor, GemTypes.Nothing);
        }
        /// <summary>
        /// Same 7 by 5 shape as ManCreateMatrixemptyTiles3, with fixed colors, a Nothing cell at
        /// [0, 0] and a single Col gem at [2, 2] among empty cells in rows 2 to 6.
        /// </summary>
        private static void ManCreateMatrixemptyTiles2(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = new Tile[7, 5];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[0, 1] = new Gem(0, 1, GemColor.Color1, GemTypes.Base);
            boardGems[0, 2] = new Gem(0, 2, GemColor.Color2, GemTypes.Base);
            boardGems[0, 3] = new Gem(0, 3, GemColor.Color5, GemTypes.Base);
            boardGems[0, 4] = new Gem(0, 4, GemColor.Color5, GemTypes.Base);

            boardGems[1, 0] = new Gem(1, 0, GemColor.Color4, GemTypes.Base);
            boardGems[1, 1] = new Gem(1, 1, GemColor.Color5, GemTypes.Base);
            boardGems[1, 2] = new Gem(1, 2, GemColor.Color1, GemTypes.Base);
            boardGems[1, 3] = new Gem(1, 3, GemColor.Color2, GemTypes.Base);
            boardGems[1, 4] = new Gem(1, 4, GemColor.Color6, GemTypes.Base);


            boardGems[2, 0] = new Gem(2, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[2, 1] = new Gem(2, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[2, 2] = new Gem(2, 2, GemColor.Color1, GemTypes.Col);
            boardGems[2, 3] = new Gem(2, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[2, 4] = new Gem(2, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[3, 0] = new Gem(3, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[3, 1] = new Gem(3, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[3, 2] = new Gem(3, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[3, 3] = new Gem(3, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[3, 4] = new Gem(3, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[4, 0] = new Gem(4, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[4, 1] = new Gem(4, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[4, 2] = new Gem(4, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[4, 3] = new Gem(4, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[4, 4] = new Gem(4, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[5, 0] = new Gem(5, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[5, 1] = new Gem(5, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[5, 2] = new Gem(5, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[5, 3] = new Gem(5, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[5, 4] = new Gem(5, 4, GemColor.NoColor, GemTypes.Nothing);

            boardGems[6, 0] = new Gem(6, 0, GemColor.NoColor, GemTypes.Nothing);
            boardGems[6, 1] = new Gem(6, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[6, 2] = new Gem(6, 2, GemColor.NoColor, GemTypes.Nothing);
            boardGems[6, 3] = new Gem(6, 3, GemColor.NoColor, GemTypes.Nothing);
            boardGems[6, 4] = new Gem(6, 4, GemColor.NoColor, GemTypes.Nothing);
        }

        /// <summary>
        /// A 4 by 5 board with no Nothing cells; Diag sits at [2, 1] and Col gems at [2, 2] and [3,
        /// 0].
        /// </summary>
        private static void ManCreateMatrix4(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = new Tile[4, 5];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.Color1, GemTypes.Base);
            boardGems[0, 1] = new Gem(0, 1, GemColor.Color1, GemTypes.Base);
            boardGems[0, 2] = new Gem(0, 2, GemColor.Color2, GemTypes.Base);
            boardGems[0, 3] = new Gem(0, 3, GemColor.Color5, GemTypes.Base);
            boardGems[0, 4] = new Gem(0, 4, GemColor.Color5, GemTypes.Base);

            boardGems[1, 0] = new Gem(1, 0, GemColor.Color4, GemTypes.Base);
            boardGems[1, 1] = new Gem(1, 1, GemColor.Color1, GemTypes.Base);
            boardGems[1, 2] = new Gem(1, 2, GemColor.Color5, GemTypes.Base);
            boardGems[1, 3] = new Gem(1, 3, GemColor.Color5, GemTypes.Base);
            boardGems[1, 4] = new Gem(1, 4, GemColor.Color6, GemTypes.Base);

            boardGems[2, 0] = new Gem(2, 0, GemColor.Color6, GemTypes.Base);
            boardGems[2, 1] = new Gem(2, 1, GemColor.Color3, GemTypes.Diag);
            boardGems[2, 2] = new Gem(2, 2, GemColor.Color1, GemTypes.Col);
            boardGems[2, 3] = new Gem(2, 3, GemColor.Color6, GemTypes.Base);
            boardGems[2, 4] = new Gem(2, 4, GemColor.Color5, GemTypes.Base);

            boardGems[3, 0] = new Gem(3, 0, GemColor.Color1, GemTypes.Col);
            boardGems[3, 1] = new Gem(3, 1, GemColor.Color1, GemTypes.Base);
            boardGems[3, 2] = new Gem(3, 2, GemColor.Color4, GemTypes.Base);
            boardGems[3, 3] = new Gem(3, 3, GemColor.Color2, GemTypes.Base);
            boardGems[3, 4] = new Gem(3, 4, GemColor.Color6, GemTypes.Base);

        }
        /// <summary>
        /// A 4 by 5 board with one MultiColor gem at [0, 1], given NoColor, near Col and Diag gems.
        /// </summary>
        private static void ManCreateMatrixMultiTest(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = new Tile[4, 5];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.Color1, GemTypes.Base);
            boardGems[0, 1] = new Gem(0, 1, GemColor.NoColor, GemTypes.MultiColor);
            boardGems[0, 2] = new Gem(0, 2, GemColor.Color2, GemTypes.Col);
            boardGems[0, 3] = new Gem(0, 3, GemColor.Color5, GemTypes.Base);
            boardGems[0, 4] = new Gem(0, 4, GemColor.Color5, GemTypes.Base);

            boardGems[1, 0] = new Gem(1, 0, GemColor.Color4, GemTypes.Base);
            boardGems[1, 1] = new Gem(1, 1, GemColor.Color6, GemTypes.Base);
            boardGems[1, 2] = new Gem(1, 2, GemColor.Color5, GemTypes.Base);
            boardGems[1, 3] = new Gem(1, 3, GemColor.Color5, GemTypes.Base);
            boardGems[1, 4] = new Gem(1, 4, GemColor.Color6, GemTypes.Base);

            boardGems[2, 0] = new Gem(2, 0, GemColor.Color6, GemTypes.Base);
            boardGems[2, 1] = new Gem(2, 1, GemColor.Color1, GemTypes.Base);
            boardGems[2, 2] = new Gem(2, 2, GemColor.Color1, GemTypes.Diag);
            boardGems[2, 3] = new Gem(2, 3, GemColor.Color2, GemTypes.Base);
            boardGems[2, 4] = new Gem(2, 4, GemColor.Color1, GemTypes.Base);

            boardGems[3, 0] = new Gem(3, 0, GemColor.Color1, GemTypes.Base);
            boardGems[3, 1] = new Gem(3, 1, GemColor.Color1, GemTypes.Base);
            boardGems[3, 2] = new Gem(3, 2, GemColor.Color4, GemTypes.Base);
            boardGems[3, 3] = new Gem(3, 3, GemColor.Color2, GemTypes.Base);
            boardGems[3, 4] = new Gem(3, 4, GemColor.Color2, GemTypes.Base);

        }

        /// <summary>
        /// A 2 by 3 board with one Nothing cell at [0, 1]; ManCreate uses it for both case 7 and
        /// case 8.
        /// </summary>
        private static void ManCreateMatrixShuffleTest1(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = new Tile[2, 3];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.Color1, GemTypes.Base);
            boardGems[0, 1] = new Gem(0, 1, GemColor.NoColor, GemTypes.Nothing);
            boardGems[0, 2] = new Gem(0, 2, GemColor.Color2, GemTypes.Base);

            boardGems[1, 0] = new Gem(1, 0, GemColor.Color2, GemTypes.Base);
            boardGems[1, 1] = new Gem(1, 1, GemColor.Color1, GemTypes.Base);
            boardGems[1, 2] = new Gem(1, 2, GemColor.Color2, GemTypes.Base);

        }

        /// <summary>
        /// A 3 by 4 board where four cells use the two-argument Gem constructor, which takes only
        /// coordinates.
        /// </summary>
        private static void ManCreateMatrixShuffleTest2(out Tile[,] tiles, out Gem[,] boardGems)
        {
            tiles = new Tile[3, 4];

            boardGems = new Gem[tiles.GetLength(0), tiles.GetLength(1)];

            boardGems[0, 0] = new Gem(0, 0, GemColor.Color1, GemTypes.Base);
            boardGems[0, 1] = new Gem(0, 1);
            boardGems[0, 2] = new Gem(0, 2, GemColor.Color1, GemTypes.Base);
            boardGems[0, 3] = new Gem(0, 3, GemColor.Color2, GemTypes.Base);

            boardGems[1, 0] = new Gem(1, 0, GemColor.Color2, GemTypes.Base);
            boardGems[1, 1] = new Gem(1, 1, GemColor.Color3, GemTypes.Base);
            boardGems[1, 2] = new Gem(1, 2, GemColor.Color2, GemTypes.Base);
            boardGems[1, 3] = new Gem(1, 3, GemColor.Color1, GemTypes.Base);

            boardGems[2, 0] = new Gem(2, 0);
            boardGems[2, 1] = new Gem(2, 1);
            boardGems[2, 2] = new Gem(2, 2, GemColor.Color3, GemTypes.Base);
            boardGems[2, 3] = new Gem(2, 3);

        }


        /// <summary>
        /// Shared by StartTimer and EndTimer; EndTimer measures from whatever StartTimer last
        /// stored, so StartTimer has to run first.
        /// </summary>
        double timestampStart, timestampEnd;
        void StartTimer()
        {
            // Both timer methods use the same fixed epoch, so it cancels out in EndTimer's
            // difference.
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            timestampStart = (System.DateTime.UtcNow - epochStart).TotalSeconds;
        }
        void EndTimer()
        {
            System.DateTime epochStart = new System.DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);
            timestampEnd = (System.DateTime.UtcNow - epochStart).TotalSeconds;

            double d = timestampEnd - timestampStart;
            Debug.Log("Test Time " + d);
        }
        /// <summary>
        /// Picks a board builder by i, wraps it in default LevelSettings and turns that into a
        /// session through SessionHelper. An i outside 0 to 8 falls back to ManCreateMatrix, giving
        /// null boards.
        /// </summary>
        public static SessionStackTrace ManCreate(int i = 0)
        {
            Tile[,] tiles;
            Gem[,] boardGems;

            switch (i)
            {
                case 0:
                    ManCreateMatrix(out tiles, out boardGems);
                    break;
                case 1:
                    ManCreateMatrix2(out tiles, out boardGems);
                    break;
                case 2:
                    ManCreateMatrixemptyTiles(out tiles, out boardGems);
                    break;
                case 3:
                    ManCreateMatrixemptyTiles3(out tiles, out boardGems);
                    break;
                case 4:
                    ManCreateMatrixemptyTiles2(out tiles, out boardGems);
                    break;
                case 5:
                    ManCreateMatrix4(out tiles, out boardGems);
                    break;
                case 6:
                    ManCreateMatrixMultiTest(out tiles, out boardGems);
                    break;
                case 7:
                    ManCreateMatrixShuffleTest1(out tiles, out boardGems);
                    break;
                case 8:
                    ManCreateMatrixShuffleTest1(out tiles, out boardGems);
                    break;
                default:
                    ManCreateMatrix(out tiles, out boardGems);
                    break;
            }

            // GenerateDefault runs before the board is assigned, so Tiles and BoardGems hold the
            // built arrays when the session is created.
            LevelSettings lvlSettings = new LevelSettings();
            lvlSettings.GenerateDefault();

            lvlSettings.Tiles = tiles;
            lvlSettings.BoardGems = boardGems;

            SessionStackTrace session = SessionHelper.CreateSessionFromLevelSettings(lvlSettings);

            return session;
        }
    }
}
