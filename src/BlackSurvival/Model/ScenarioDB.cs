/*
 * Loads a fixed set of scenario XML text assets when constructed, turns each into a ScenarioInfo,
 * and serves lookups by id. Load fetches the asset from the asset bundle manager. Parse reads the
 * scene and summary attributes and keeps the contents markup raw. GetScenario searches the
 * in-memory list.
 */
using System.Collections.Generic;
using System.Xml;

namespace BlackSurvival.Model
{
    public class ScenarioDB
    {
        private List<ScenarioInfo> scenarioList;

        public ScenarioDB()
        {
            // Every file is parsed eagerly, in this order, so a file missing any required element
            // or attribute throws here, during construction.
            scenarioList = new List<ScenarioInfo>();
            scenarioList.Add(Load("Intro"));
            scenarioList.Add(Load("Intro_Skip"));
            scenarioList.Add(Load("Tutorial_1"));
            scenarioList.Add(Load("Education"));
        }

        private ScenarioInfo Load (string filename)
        {
            return Parse(SingletonMonoBehaviour<AssetBundleManager>.Instance.LoadFrom<UnityEngine.TextAsset>("ScenarioText", filename));
        }

        private ScenarioInfo Parse(string text)
        {
            var document = new XmlDocument();
            // With a null resolver, LoadXml does not fetch any external DTD or entity that the
            // text refers to.
            document.XmlResolver = null;
            document.LoadXml(text);

            // Only the first scene, summary and contents elements are read. If an element or
            // attribute is absent, Item(0) or the attribute indexer yields null and this throws
            // NullReferenceException.
            string id = document.GetElementsByTagName("scene").Item(0).Attributes["id"].Value;
            string name = document.GetElementsByTagName("scene").Item(0).Attributes["name"].Value;
            string goal = document.GetElementsByTagName("summary").Item(0).Attributes["goal"].Value;
            string desc = document.GetElementsByTagName("summary").Item(0).Attributes["desc"].Value;
            string contents = document.GetElementsByTagName("contents").Item(0).OuterXml;

            return new ScenarioInfo(id, name, goal, desc, contents);
        }

        private ScenarioInfo Parse(UnityEngine.TextAsset textAsset)
        {
            return Parse(textAsset.text);
        }

        public ScenarioInfo GetScenario(int id)
        {
            // Pads to five digits, so 12 becomes "00012"; longer numbers are not truncated.
            return GetScenario(string.Format("{0:00000}", id));
        }

        public ScenarioInfo GetScenario(string id)
        {
            return scenarioList.Find(x => x.id == id);
        }
    }
}
