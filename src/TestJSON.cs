/*
 * Debug harness drawn with immediate-mode GUI: each button in OnGUI runs one serialization check
 * and logs the results. Two buttons round-trip the nested sample classes through Newtonsoft.Json.
 * Two load a text asset named from Level and parse it through JSONController. One builds default
 * level settings and parses them back, and one parses the Responce string through SerializeProxy.
 */
using Assets.Scripts.Match3;
using Assets.Scripts.Match3.SerializeJSON;
using SelriRex;
using Newtonsoft.Json;
using System.Xml.Serialization;
using UnityEngine;

public class TestJSON : MonoBehaviour
{
    private SomeTestClass1 someClass1;
    /// <summary>
    /// Resource name used by the loading buttons; "DeSerialize M3" appends "_menu" to it, while
    /// "Full session" uses it unchanged.
    /// </summary>
    public string Level = "1";
    /// <summary>
    /// Sample JSON parsed by the "Responce" button into FbResponceReq.
    /// </summary>
    public string Responce = "{\"to\":\"100000000000001,100000000000002\",\"request\":\"100000000000003\",\"callback_id\":\"1\"}";

    public TestJSON()
    {

    }

    void OnGUI()
    {
        // GUI.Button returns true only in the frame it is clicked; the buttons are stacked in
        // 100-pixel rows.
        if (GUI.Button(new Rect(0, 0, 100, 100), "Serialize 1"))
        {
            someClass1 = new SomeTestClass1(123, true, "ASDfasdfasdfasdf");
            Debug.Log(someClass1);
            string jsonLog = JsonConvert.SerializeObject(someClass1);
            Debug.Log(jsonLog);
            // SomeTestClass1 has no parameterless constructor, so Newtonsoft.Json calls its
            // constructor, matching the JSON names A, B, C to parameters a, b, c
            // case-insensitively.
            SomeTestClass1 deSerializedVal = JsonConvert.DeserializeObject <SomeTestClass1>(jsonLog);
            Debug.Log(deSerializedVal);
        }

        if (GUI.Button(new Rect(0, 100, 100, 100), "Serialize 2"))
        {
            someClass1 = new SomeTestClass1(123, true, "ASDfasdfasdfasdf");
            Debug.Log(someClass1);
            string jsonLog = JsonConvert.SerializeObject(someClass1);
            Debug.Log(jsonLog);
            // The same JSON is read into SomeTestClass2, whose lower-case fields still match
            // because Newtonsoft.Json matches names case-insensitively by default.
            SomeTestClass2 deSerializedVal = JsonConvert.DeserializeObject<SomeTestClass2>(jsonLog);
            Debug.Log(deSerializedVal);
        }

        if (GUI.Button(new Rect(0, 200, 100, 100), "DeSerialize M3"))
        {
            string pathLevelSetting = Level + "_menu";
            // The as cast gives null when nothing loads as a TextAsset, which the check below
            // reports before returning.
            TextAsset LevelSettingsTxt = Resources.Load(pathLevelSetting) as TextAsset;
            if (LevelSettingsTxt == null)
            {
                Debug.LogError("Not found on path " + pathLevelSetting);
                return;
            }
            Debug.Log("bindata " + LevelSettingsTxt + "_end");
            Debug.Log("bindata2 " + LevelSettingsTxt.text + "_end");
            // The parsed settings are serialized again so the log shows what survived the round
            // trip.
            LevelSettingLight _lvlSettings = JSONController.DeSerializeLightLS(LevelSettingsTxt.ToString());
            string so = JsonConvert.SerializeObject(_lvlSettings);
            Debug.Log(so);
        }

        if (GUI.Button(new Rect(0, 300, 100, 100), "Man S"))
        {
            LevelSettingLight levelSetting = new LevelSettingLight();
            string so = JsonConvert.SerializeObject(levelSetting);
            Debug.Log(so);

            LevelSettings levelSetting2 = new LevelSettings();
            string so2 = JsonConvert.SerializeObject(new LevelSettingLight(levelSetting2));
            Debug.Log(so2);

            // The results are not kept; these calls only run the parser on both strings.
            JSONController.DeSerializeLightLS(so);
            JSONController.DeSerializeLightLS(so2);
        }

        if (GUI.Button(new Rect(0, 400, 100, 100), "Full session"))
        {
            string pathLevelSetting = Level;
            TextAsset LevelSettingsTxt = Resources.Load(pathLevelSetting) as TextAsset;
            if (LevelSettingsTxt == null)
            {
                Debug.LogError("Not found on path " + pathLevelSetting);
                return;
            }
            Debug.Log("bindata " + LevelSettingsTxt + "_end");
            Debug.Log("bindata2 " + LevelSettingsTxt.text + "_end");
            // Same flow as "DeSerialize M3", but it parses a whole session from the resource named
            // by Level without a suffix.
            SessionStackTrace session = JSONController.DeSerializeSession(LevelSettingsTxt.ToString());
            string so = JsonConvert.SerializeObject(session);
            Debug.Log(so);
        }

        if (GUI.Button(new Rect(0, 500, 100, 100), "Responce"))
        {
            FbResponceReq data = SerializeProxy.DeserializeObject<FbResponceReq>(Responce);
            // A null result skips ParseIds and the log.
            if (data != null)
            {
                data.ParseIds();
                Debug.Log(data);
            }
        }
    }

    public class SomeTestClass1
    {
        public int A;
        public bool B;
        public string C;

        public SomeTestClass1(int a, bool b, string c)
        {
            A = a;
            B = b;
            C = c;
        }

        public override string ToString()
        {
            return string.Format("SomeTestClass1 A {0} B {1} C {2}", A, B, C);
        }
    }

    public class SomeTestClass2
    {
        public int a;
        public bool b;
        public string c;

        public SomeTestClass2(int a, bool b, string c)
        {
            this.a = a;
            this.b = b;
            this.c = c;
        }

        public override string ToString()
        {
            return string.Format("SomeTestClass2 A {0} B {1} C {2}", a, b, c);
        }
    }
}
