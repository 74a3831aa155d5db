// Stand-in for Unity's PlayerPrefs, Resources, WWW and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Kept in the file PlayerPrefs.txt in the working folder, a line a key; written by Save and
    /// when the program ends, as Unity does at quit.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, string> values;

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FileName))
                    {
                        foreach (string line in File.ReadAllLines(FileName))
                        {
                            string[] parts = line.Split('\t', 2);
                            if (parts.Length == 2) values[parts[0]] = parts[1];
                        }
                    }
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => Save();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            int value;
            string text;
            return Values.TryGetValue(key, out text) && int.TryParse(text, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }

        public static string GetString(string key, string defaultValue = "")
        {
            string text;
            return Values.TryGetValue(key, out text) ? text : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value.Replace('\n', ' '); }

        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> kv in Values) sb.Append(kv.Key).Append('\t').Append(kv.Value).Append('\n');
            File.WriteAllText(FileName, sb.ToString());
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    /// <summary>Resources/NAME.txt beside the program.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } : null;
        }
    }

    /// <summary>
    /// A real HTTP GET, through HttpClient, which honours the http_proxy setting. A coroutine that
    /// yields it goes on in the first frame after the answer has come.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> request;
        string failure;

        public WWW(string url)
        {
            request = Fetch(url);
        }

        async Task<byte[]> Fetch(string url)
        {
            try
            {
                HttpResponseMessage response = await client.GetAsync(url);
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                return await response.Content.ReadAsByteArrayAsync();
            }
            catch (Exception e)
            {
                failure = e.Message;
                return new byte[0];
            }
        }

        public override bool keepWaiting
        {
            get
            {
                request.Wait();
                return false;
            }
        }

        public string error { get { request.Wait(); return failure; } }

        public string text { get { return failure == null ? Encoding.UTF8.GetString(request.Result) : ""; } }

        /// <summary>A texture of the PNG's width and height; null when the answer is no PNG.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] b = request.Result;
                byte[] signature = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
                if (failure != null || b.Length < 24) return null;
                for (int i = 0; i < 8; i++)
                {
                    if (b[i] != signature[i]) return null;
                }
                return new Texture2D(BigEndian(b, 16), BigEndian(b, 20));
            }
        }

        static int BigEndian(byte[] b, int at)
        {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }
    }

    public static class JsonUtility
    {
        /// <summary>Fills the public fields of a new T from the JSON object.</summary>
        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
        }
    }
}
