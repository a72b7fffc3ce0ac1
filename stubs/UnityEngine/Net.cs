// Engine stand-in (not Unity): WWW does the real HTTP request (GET, or POST of the form's fields)
// on a worker thread; the proxy comes from http_proxy, as Mono reads it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public class WWW
    {
        readonly ManualResetEvent done = new ManualResetEvent(false);
        string body, failure;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            string post = form == null ? null : string.Join("&", form.fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)));
            new Thread(() => Run(url, post)) { IsBackground = true }.Start();
        }

        void Run(string url, string post)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.Timeout = 10000;
                if (post != null)
                {
                    request.Method = "POST";
                    request.ContentType = "application/x-www-form-urlencoded";
                    byte[] data = Encoding.UTF8.GetBytes(post);
                    using (var s = request.GetRequestStream()) s.Write(data, 0, data.Length);
                }
                using (var response = request.GetResponse())
                using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    body = reader.ReadToEnd();
            }
            catch (WebException e)
            {
                var r = e.Response as HttpWebResponse;
                failure = r != null ? (int)r.StatusCode + " " + r.StatusDescription : e.Message;
            }
            catch (Exception e) { failure = e.Message; }
            done.Set();
        }

        internal void Wait() { done.WaitOne(15000); }
        public bool isDone { get { return done.WaitOne(0); } }
        public string text { get { return isDone ? body ?? "" : ""; } }
        public string error { get { return isDone ? failure : null; } }
    }

    public static partial class Engine
    {
        // The devices, fed by the host before the next frame.
        public static void Press(string key) { Input.Press(key, true); }
        public static void Hold(string key) { Input.Press(key, false); }
        public static void Release(string key) { Input.Release(key); }
        public static void Click(int button) { Input.Click(button, true); }
        public static void Axis(string name, float value) { Input.SetAxis(name, value); }
        public static void Joysticks(params string[] names) { Input.SetJoysticks(names); }
        /// <summary>Moves the X pointer; x and y are game pixels, y from the bottom.</summary>
        public static void Pointer(float x, float y)
        {
            System.Windows.Forms.Cursor.Position = new System.Drawing.Point((int)x, Screen.height - (int)y);
            Input.MovePointer();
        }
        /// <summary>A finger down at x, y until TouchUp; the first frame also clicks there, as a phone does.</summary>
        public static void Touch(float x, float y)
        {
            Pointer(x, y);
            Input.SetTouches(new[] { new Touch { position = new Vector2(x, y) } });
            Input.Click(0, false);
        }
        public static void TouchUp() { Input.SetTouches(new Touch[0]); Input.ReleaseMouse(0); }
    }
}
