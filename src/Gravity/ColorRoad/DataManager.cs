using Newtonsoft.Json;
using UnityEngine;

namespace Gravity.ColorRoad
{
    /// <summary>
    /// Loads a config table from the JSON text asset at a Resources path.
    /// </summary>
    public class DataManager
    {
        private static readonly DataManager instance = new DataManager();

        public static DataManager Instance
        {
            get { return instance; }
        }

        public T Load<T>(string path)
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            return JsonConvert.DeserializeObject<T>(asset.text);
        }
    }
}
