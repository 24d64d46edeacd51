// Stand-in support: one HTTP request as recorded by a stand-in server.
using System.Collections.Generic;

namespace Servers
{
    public sealed class StandInRequest
    {
        internal StandInRequest(
            string method,
            string path,
            IReadOnlyDictionary<string, string> query,
            IReadOnlyDictionary<string, string> form,
            IReadOnlyList<string> fileNames,
            IReadOnlyDictionary<string, string> headers,
            string body)
        {
            Method = method;
            Path = path;
            Query = query;
            Form = form;
            FileNames = fileNames;
            Headers = headers;
            Body = body;
        }

        public string Method { get; }

        public string Path { get; }

        public IReadOnlyDictionary<string, string> Query { get; }

        // Fields of an application/x-www-form-urlencoded or multipart/form-data body; empty when there is none.
        public IReadOnlyDictionary<string, string> Form { get; }

        // File names of the files uploaded in a multipart body.
        public IReadOnlyList<string> FileNames { get; }

        public IReadOnlyDictionary<string, string> Headers { get; }

        // Raw body text when the body is not a form, else null.
        public string Body { get; }
    }
}
