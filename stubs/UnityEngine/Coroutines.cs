// Stand-in for Unity's coroutine types: Coroutine (a stack of nested IEnumerators stepped by the
// engine loop), YieldInstruction, WaitForSeconds (scaled game time) and WWW (a download on a
// background thread; only loopback and file URLs are fetched, others fail with error set).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        internal bool done;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        double resumeAt;
        int resumeFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        // Whether the current yield is over: never in the frame it was made; then by its kind.
        internal bool Ready()
        {
            if (EngineHost.frameCount < resumeFrame) return false;
            if (wait is WWW) return ((WWW)wait).isDone;
            if (wait is Coroutine) return ((Coroutine)wait).done;
            return EngineHost.time >= resumeAt;
        }

        // Runs the routine until its next yield (a nested IEnumerator runs in place).
        internal void Step()
        {
            try
            {
                while (true)
                {
                    IEnumerator top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        if (stack.Count == 0)
                        {
                            done = true;
                            return;
                        }
                        continue;
                    }
                    object y = top.Current;
                    if (y is IEnumerator)
                    {
                        stack.Push((IEnumerator)y);
                        continue;
                    }
                    wait = y;
                    resumeFrame = EngineHost.frameCount + 1;
                    resumeAt = y is WaitForSeconds ? EngineHost.time + ((WaitForSeconds)y).seconds : 0;
                    return;
                }
            }
            catch (Exception e)
            {
                done = true;
                EngineHost.Report(e);
            }
        }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        volatile bool m_done;
        byte[] m_bytes = new byte[0];
        string m_error;

        public WWW(string url)
        {
            Task.Run(() => Fetch(url));
        }

        void Fetch(string url)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile) m_bytes = File.ReadAllBytes(uri.LocalPath);
                else if (uri.IsLoopback) m_bytes = client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
                else m_error = "Cannot resolve destination host";
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            m_done = true;
        }

        public bool isDone
        {
            get { return m_done; }
        }

        public void LoadImageIntoTexture(Texture2D tex)
        {
            if (m_done && m_error == null) tex.data = m_bytes;
        }

        public void Dispose()
        {
        }
    }
}
