// A plain stand-in of the game's web server, which can't be had here. It listens on 127.0.0.1,
// prints each request and answers from its data folder:
//   POST /api/campaign.php          the folder's campaign.json
//   POST /api/localized_text.php    text_LANGUAGE.json for the posted language, else text_en.json
//   POST /api/highscore.php, /api/statistics.php
//                                   appends the posted fields as one line to posts.log
//   GET  any other path             that file of the folder, else 404
// Usage: dotnet run --project stubs/CampaignServer -- PORT DATA_FOLDER
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;

public static class CampaignServer
{
    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]), args[1]);
        Console.WriteLine("listening on http://127.0.0.1:" + args[0] + "/, data in " + args[1]);
        Task.Delay(-1).Wait();
    }

    public static HttpListener Start(int port, string dataFolder)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context, dataFolder);
            }
        });
        return listener;
    }

    private static void Answer(HttpListenerContext context, string dataFolder)
    {
        string path = context.Request.Url.AbsolutePath;
        string body = new StreamReader(context.Request.InputStream).ReadToEnd();
        Console.WriteLine(context.Request.HttpMethod + " " + path + " " + body);
        byte[] answer = null;
        if (context.Request.HttpMethod == "POST")
        {
            string file = null;
            switch (path)
            {
                case "/api/campaign.php":
                    file = "campaign.json";
                    break;
                case "/api/localized_text.php":
                    file = "text_" + HttpUtility.ParseQueryString(body)["language"] + ".json";
                    file = File.Exists(Path.Combine(dataFolder, file)) ? file : "text_en.json";
                    break;
                case "/api/highscore.php":
                case "/api/statistics.php":
                    lock (typeof(CampaignServer))
                        File.AppendAllText(Path.Combine(dataFolder, "posts.log"), path + " " + body + "\n");
                    answer = Encoding.UTF8.GetBytes("{\"success\":\"true\"}");
                    break;
            }
            if (file != null)
                answer = File.ReadAllBytes(Path.Combine(dataFolder, file));
        }
        else if (File.Exists(Path.Combine(dataFolder, path.TrimStart('/'))))
        {
            answer = File.ReadAllBytes(Path.Combine(dataFolder, path.TrimStart('/')));
        }

        context.Response.StatusCode = answer == null ? 404 : 200;
        if (answer != null)
            context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }
}
