// Stand-in for BestHTTP's HTTPResponse: status, headers (lower-case names), body or streamed fragments.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        readonly List<byte[]> fragments = new List<byte[]>();
        string dataAsText;

        internal HTTPResponse(HttpResponseMessage response)
        {
            StatusCode = (int)response.StatusCode;
            Message = response.ReasonPhrase;
            Headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in response.Headers.Concat(response.Content.Headers))
                Headers[h.Key.ToLowerInvariant()] = new List<string>(h.Value);
        }

        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public Dictionary<string, List<string>> Headers { get; private set; }
        public bool IsStreamingFinished { get; internal set; }
        public byte[] Data { get; internal set; }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public string DataAsText
        {
            get
            {
                if (Data == null)
                    return string.Empty;
                return dataAsText ?? (dataAsText = Encoding.UTF8.GetString(Data));
            }
        }

        public string GetFirstHeaderValue(string name)
        {
            List<string> values;
            return Headers.TryGetValue(name, out values) && values.Count > 0 ? values[0] : null;
        }

        // The fragments received since the last call, or null when there are none.
        public List<byte[]> GetStreamedFragments()
        {
            lock (fragments)
            {
                if (fragments.Count == 0)
                    return null;
                var result = new List<byte[]>(fragments);
                fragments.Clear();
                return result;
            }
        }

        internal void AddFragment(byte[] buffer, int count)
        {
            if (count == 0)
                return;
            var fragment = new byte[count];
            Buffer.BlockCopy(buffer, 0, fragment, 0, count);
            lock (fragments)
                fragments.Add(fragment);
        }
    }
}
