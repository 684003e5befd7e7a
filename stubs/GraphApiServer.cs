// Stand-in for Facebook's Graph API: an HttpListener server on this machine that serves graph/graph.json.
// The data holds users by access token, each with the ids of their pages, and pages by id under
// Graph's field names; {graph} in it stands for the server's own URL. Other paths get files beside it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Stubs
{
    public class GraphApiServer
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder = Path.Combine(AppContext.BaseDirectory, "graph");
        readonly JsonNode data;

        public GraphApiServer(string url)
        {
            data = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "graph.json")).Replace("{graph}", url));
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(Serve);
        }

        async Task Serve()
        {
            while (listener.IsListening)
            {
                var context = await listener.GetContextAsync();
                var request = context.Request;
                var path = request.Url.AbsolutePath.Trim('/');
                var pages = data["pages"].AsObject();
                var user = data["users"][request.QueryString["access_token"] ?? ""];
                var fields = (request.QueryString["fields"] ?? "").Split(',');

                if (path != "me/accounts" && !pages.ContainsKey(path))
                {
                    var file = Path.Combine(folder, Path.GetFileName(path));
                    if (File.Exists(file)) Reply(context, 200, File.ReadAllBytes(file));
                    else Reply(context, 404, new byte[0]);
                }
                else if (user == null)
                {
                    Reply(context, 400, Encoding.UTF8.GetBytes("{\"error\":{\"message\":\"Invalid OAuth access token.\",\"code\":190}}"));
                }
                else
                {
                    // Only the requested fields that the page holds come back, and none when
                    // fields is absent; the Graph API always includes id and gives default fields
                    // when none are asked for.
                    JsonNode Pick(string id) => new JsonObject(fields.Where(pages[id].AsObject().ContainsKey)
                        .Select(field => KeyValuePair.Create(field, pages[id][field]?.DeepClone())));
                    // This list carries no paging object, unlike the Graph API's reply for
                    // me/accounts.
                    var reply = path == "me/accounts"
                        ? new JsonObject { ["data"] = new JsonArray(user["pages"].AsArray().Select(id => Pick((string)id)).ToArray()) }
                        : Pick(path);
                    Reply(context, 200, Encoding.UTF8.GetBytes(reply.ToJsonString()));
                }
            }
        }

        static void Reply(HttpListenerContext context, int status, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }
}
