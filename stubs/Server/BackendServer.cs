// Stand-in for the app's backend server: HTTP and WebSocket on 127.0.0.1, state kept in memory (the host also keeps it in a file).
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace StandInServer
{
    /// <summary>A colouring page: its 12-digit id, the model it shows and its hot-update batch.</summary>
    public sealed class Page
    {
        public Page(string id, string modelName, int batch)
        {
            Id = id;
            ModelName = modelName;
            Batch = batch;
        }

        public string Id { get; private set; }
        public string ModelName { get; private set; }
        public int Batch { get; private set; }

        /// <summary>The price in gold, from the 8th character as the app reads it: '1' costs 2, '2' costs 3.</summary>
        public int Price
        {
            get { return Id[7] == '2' ? 3 : 2; }
        }
    }

    /// <summary>An uploaded or shared file.</summary>
    public sealed class StoredFile
    {
        public int Id { get; set; }
        public string Kind { get; set; }          // "image" or "video"
        public string Name { get; set; }          // the imagename / videoname / shareimagename / sharevideoname field
        public string FileName { get; set; }      // the file name of the multipart part
        public string Caption { get; set; }       // the intruduce field
        public byte[] Data { get; set; }
        public string Url { get; set; }
        public bool Rewarded { get; set; }        // shares only: points were given for it

        [JsonIgnore]
        public int Length
        {
            get { return Data.Length; }
        }
    }

    /// <summary>An account. Account type (UserType): 1 personal, 2 enterprise.</summary>
    public sealed class User
    {
        public int UserType { get; set; }
        public string Phone { get; set; }
        public string Password { get; set; }
        public string Imei { get; set; }          // the bound device; null when logged out
        public int Gold { get; set; }
        public int Points { get; set; }
        public int Level { get; set; }
        public string PerfectMember { get; set; } = "0";
        public DateTime? LastSignIn { get; set; }
        public int SignInDays { get; set; }
        public HashSet<string> BoughtPages { get; } = new HashSet<string>();
        public List<StoredFile> Uploads { get; } = new List<StoredFile>();
        public List<StoredFile> Shares { get; } = new List<StoredFile>();
    }

    public sealed class Feedback
    {
        public string Phone { get; set; }
        public int UserType { get; set; }
        public string Text { get; set; }
    }

    /// <summary>A PC waiting to be logged in by a phone that scans its QR code.</summary>
    public sealed class PcLogin
    {
        public string Token { get; set; }
        public string Url { get; set; }
        public bool Waiting { get; set; }
        public bool Scanned { get; set; }
        public string Phone { get; set; }         // who completed it
        public int UserType { get; set; }
    }

    public sealed class BackendServer
    {
        public const string Prefix = "http://127.0.0.1:48080/";
        public const string ServerAppVersion = "1.0.1";
        public const int StartingGold = 5;     // less than the whole catalogue costs (3 + 2 + 2), so "not enough gold" can happen
        public const int UploadImagePoints = 10;
        public const int UploadVideoPoints = 20;
        public const int SignInPoints = 5;
        public const int SharePoints = 5;
        public const string EnterprisePhone = "13700000000";   // the enterprise account the backend holds from the start
        public const string EnterprisePassword = "company1";

        public static readonly IReadOnlyList<Page> Pages = new List<Page>
        {
            new Page("100000010001", "Daxiang", 1),
            new Page("100000020002", "Feiji", 2),
            new Page("100000010003", "Haitun", 2),
        };

        private static readonly object StartGate = new object();
        private static BackendServer running;

        private readonly object gate = new object();
        private HttpListener listener = new HttpListener();
        private readonly List<WebSocket> sockets = new List<WebSocket>();
        private int nextFileId;
        private string stateFile;    // where the host keeps the state; null: in memory only (the tests' server)
        private string savedState;

        // State, public for the tests and the host to read.
        public Dictionary<(int UserType, string Phone), User> Users { get; } = new Dictionary<(int UserType, string Phone), User>();
        public List<Feedback> Feedbacks { get; } = new List<Feedback>();
        public List<PcLogin> PcLogins { get; } = new List<PcLogin>();
        public List<(string Path, string Text)> SocketMessages { get; } = new List<(string Path, string Text)>();

        private BackendServer()
        {
            Reset();
        }

        public static BackendServer Start()
        {
            lock (StartGate)
            {
                if (running != null)
                {
                    return running;
                }
                BackendServer server = new BackendServer();
                server.listener.Prefixes.Add(Prefix);
                // Another run may hold the port for a while (a host started by hand, another test run): wait for it.
                for (int attempt = 0; ; attempt++)
                {
                    try
                    {
                        server.listener.Start();
                        break;
                    }
                    catch (HttpListenerException) when (attempt < 600)
                    {
                        Thread.Sleep(500);
                        server.listener = new HttpListener();
                        server.listener.Prefixes.Add(Prefix);
                    }
                }
                Task.Run(server.AcceptLoopAsync);
                running = server;
                return server;
            }
        }

        public void Stop()
        {
            lock (StartGate)
            {
                if (running == this)
                {
                    running = null;
                }
            }
            lock (gate)
            {
                foreach (WebSocket socket in sockets)
                {
                    socket.Abort();
                }
                sockets.Clear();
            }
            listener.Close();
        }

        public void Reset()
        {
            lock (gate)
            {
                Users.Clear();
                Register(2, EnterprisePhone, EnterprisePassword, null);
                Feedbacks.Clear();
                PcLogins.Clear();
                SocketMessages.Clear();
                nextFileId = 0;
                stateFile = null;
            }
        }

        /// <summary>The state the file keeps: accounts with their files, feedback, the last file id.</summary>
        private sealed class State
        {
            public List<User> Users { get; set; }
            public List<Feedback> Feedbacks { get; set; }
            public int NextFileId { get; set; }
        }

        private static readonly JsonSerializerOptions StateOptions = new JsonSerializerOptions { PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate };

        /// <summary>
        /// Keeps the state in a file from now on: the state becomes the file's (a fresh one when there is
        /// no file yet) and each request that changes it writes the file again.
        /// </summary>
        public void KeepIn(string file)
        {
            lock (gate)
            {
                Reset();
                stateFile = file;
                savedState = File.Exists(file) ? File.ReadAllText(file) : null;
                if (savedState != null)
                {
                    State state = JsonSerializer.Deserialize<State>(savedState, StateOptions);
                    Users.Clear();
                    foreach (User user in state.Users)
                    {
                        Users[(user.UserType, user.Phone)] = user;
                    }
                    Feedbacks.AddRange(state.Feedbacks);
                    nextFileId = state.NextFileId;
                }
            }
        }

        private void Save()
        {
            if (stateFile == null)
            {
                return;
            }
            string text = JsonSerializer.Serialize(new State { Users = Users.Values.ToList(), Feedbacks = Feedbacks, NextFileId = nextFileId });
            if (text != savedState)
            {
                File.WriteAllText(stateFile, text);
                savedState = text;
            }
        }

        /// <summary>Gives gold to every account of that phone. Only tests call this; nothing else adds gold but registration.</summary>
        public void GiveGold(string phone, int amount)
        {
            lock (gate)
            {
                foreach (User user in Users.Values.Where(u => u.Phone == phone))
                {
                    user.Gold += amount;
                }
            }
        }

        /// <summary>Creates an account with the starting gold and binds the device. Null if the phone is taken for that type.</summary>
        public User Register(int userType, string phone, string password, string imei)
        {
            lock (gate)
            {
                if (Users.ContainsKey((userType, phone)))
                {
                    return null;
                }
                User user = new User { UserType = userType, Phone = phone, Password = password, Gold = StartingGold };
                Users[(userType, phone)] = user;
                Bind(user, imei);
                return user;
            }
        }

        public User FindUser(int userType, string phone)
        {
            lock (gate)
            {
                User user;
                return Users.TryGetValue((userType, phone), out user) ? user : null;
            }
        }

        /// <summary>Registers a PC waiting for a QR login and returns the URL its QR code holds.</summary>
        public string CreatePcLogin()
        {
            lock (gate)
            {
                string token = Guid.NewGuid().ToString("N").Substring(0, 16);
                PcLogin login = new PcLogin { Token = token, Url = Prefix + "pclogin/" + token, Waiting = true };
                PcLogins.Add(login);
                return login.Url;
            }
        }

        public static void Main(string[] args)
        {
            BackendServer server = Start();
            Console.WriteLine(Prefix);
            Console.ReadLine();
            server.Stop();
        }

        // ---------------------------------------------------------------- transport

        private async Task AcceptLoopAsync()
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
                _ = Task.Run(() => HandleAsync(context));
            }
        }

        private async Task HandleAsync(HttpListenerContext context)
        {
            try
            {
                string[] segments = PathSegments(context.Request.RawUrl);
                if (segments.Length == 2 && segments[0] == "WebSocketServer" && (segments[1] == "logout" || segments[1] == "loginwebsocket"))
                {
                    await HandleSocketAsync(context, "/" + string.Join("/", segments));
                    return;
                }
                FormData form = FormData.Read(context.Request);
                Reply reply;
                lock (gate)
                {
                    reply = Route(context.Request.HttpMethod, segments, form);
                    Save();
                }
                await WriteAsync(context.Response, reply);
            }
            catch (Exception e)
            {
                try
                {
                    await WriteAsync(context.Response, Reply.Error(500, e.Message));
                }
                catch (Exception)
                {
                }
            }
        }

        private static async Task WriteAsync(HttpListenerResponse response, Reply reply)
        {
            response.StatusCode = reply.StatusCode;
            response.ContentType = reply.ContentType;
            response.ContentLength64 = reply.Body.Length;
            await response.OutputStream.WriteAsync(reply.Body);
            response.Close();
        }

        /// <summary>The path of a raw URL split on '/', each piece unescaped; the query is dropped.</summary>
        private static string[] PathSegments(string rawUrl)
        {
            string path = rawUrl ?? string.Empty;
            int query = path.IndexOf('?');
            if (query >= 0)
            {
                path = path.Substring(0, query);
            }
            path = path.TrimStart('/');
            if (path.Length == 0)
            {
                return new string[0];
            }
            // Empty pieces are kept: an empty username or password still holds its place.
            return path.Split('/').Select(Uri.UnescapeDataString).ToArray();
        }

        private async Task HandleSocketAsync(HttpListenerContext context, string path)
        {
            if (!context.Request.IsWebSocketRequest)
            {
                await WriteAsync(context.Response, Reply.Error(426, "WebSocket upgrade required"));
                return;
            }
            HttpListenerWebSocketContext socketContext = await context.AcceptWebSocketAsync(null);
            WebSocket socket = socketContext.WebSocket;
            lock (gate)
            {
                sockets.Add(socket);
            }
            try
            {
                byte[] buffer = new byte[8192];
                using (MemoryStream message = new MemoryStream())
                {
                    while (socket.State == WebSocketState.Open)
                    {
                        WebSocketReceiveResult result = await socket.ReceiveAsync(buffer, CancellationToken.None);
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                            break;
                        }
                        message.Write(buffer, 0, result.Count);
                        if (!result.EndOfMessage)
                        {
                            continue;
                        }
                        byte[] data = message.ToArray();
                        message.SetLength(0);
                        if (result.MessageType != WebSocketMessageType.Text)
                        {
                            continue;
                        }
                        string text = Encoding.UTF8.GetString(data);
                        lock (gate)
                        {
                            SocketMessages.Add((path, text));
                        }
                        JsonObject answer = new JsonObject { ["received"] = text.Length, ["echo"] = text };
                        await socket.SendAsync(Encoding.UTF8.GetBytes(Reply.ToText(answer)), WebSocketMessageType.Text, true, CancellationToken.None);
                    }
                }
            }
            catch (WebSocketException)
            {
            }
            finally
            {
                lock (gate)
                {
                    sockets.Remove(socket);
                }
                socket.Dispose();
            }
        }

        // ---------------------------------------------------------------- routes

        private Reply Route(string method, string[] segments, FormData form)
        {
            if (segments.Length == 0)
            {
                return Reply.Html("Stand-in server", "<p>" + Pages.Count + " colouring pages, " + Users.Count + " accounts.</p>");
            }
            switch (segments[0])
            {
                case "api":
                    return segments.Length == 2 ? Api(segments[1], form) : NotFound(segments);
                case "okloginpc":
                    return OkLoginPc(PathPairs(segments, 1));
                case "pclogin":
                    if (segments.Length == 1)
                    {
                        // the PC's login page: a new waiting login and the text of its QR code
                        return Reply.Html("PC login", "<p>QR code: " + CreatePcLogin() + "</p>");
                    }
                    return segments.Length == 2 ? ScanPcLogin(segments[1]) : NotFound(segments);
                case "userdata":
                    if (method == "POST" && segments.Length == 2 && segments[1] == "save")
                    {
                        return SaveUserData(form);
                    }
                    return UserDataPage(PathPairs(segments, 1));
                case "news":
                    return segments.Length >= 2 ? NewsPage(segments[1], PathPairs(segments, 2)) : NotFound(segments);
                case "space":
                    return SpacePage(PathPairs(segments, 1));
                case "exchange":
                    return ExchangePage(PathPairs(segments, 1));
                case "recharge":
                    return RechargePage(PathPairs(segments, 1));
                case "password":
                    return segments.Length == 2 ? PasswordPage(StripExtension(segments[1], ".html")) : NotFound(segments);
                case "openmessage.html":
                    return OpeningPage();
                case "appdownload.html":
                    return AppDownloadPage(form);
                case "images":
                    return segments.Length == 2 ? PageImage(StripExtension(segments[1], ".png")) : NotFound(segments);
                case "models":
                    return segments.Length == 2 ? ModelBundle(StripExtension(segments[1], ".assetbundle")) : NotFound(segments);
                case "files":
                    return segments.Length == 2 ? StoredFileData(segments[1]) : NotFound(segments);
                case "Bundles":
                    return segments.Length == 2 ? BundleText(segments[1]) : NotFound(segments);
                default:
                    return NotFound(segments);
            }
        }

        private static Reply NotFound(string[] segments)
        {
            return Reply.Error(404, "Not found: /" + string.Join("/", segments));
        }

        private Reply Api(string action, FormData form)
        {
            switch (action)
            {
                case "login": return Login(form, 1);
                case "loginqiye": return Login(form, 2);
                case "register": return RegisterRequest(form);
                case "autologin": return AutoLogin(form);
                case "logout": return Logout(form);
                case "feedback": return FeedbackRequest(form);
                case "userinfo": return UserInfo(form);
                case "appupdate": return AppUpdate(form);
                case "ar": return Ar(form);
                case "task": return TaskList(form);
                case "signin": return SignIn(form);
                case "uploadimage": return Upload(form, "image");
                case "uploadvideo": return Upload(form, "video");
                case "shareimage": return Share(form, "image");
                case "sharevideo": return Share(form, "video");
                case "sharesuccess": return ShareSuccess(form);
                case "hotupdate": return HotUpdate(form);
                case "subgold": return SubGold(form);
                case "download": return ModelPath(form);
                case "taskuserdata": return TaskUserData(form);
                default: return Reply.Error(404, "Unknown action: " + action);
            }
        }

        // ---------------------------------------------------------------- JSON requests

        private static Reply Status(int status)
        {
            return Reply.Json(new JsonObject { ["status"] = status });
        }

        private static Reply Error(int error)
        {
            return Reply.Json(new JsonObject { ["error"] = error });
        }

        /// <summary>#1 / #2: logintype 1 answers -1, logintype 2 answers 2. The form's logintype wins over the endpoint's.</summary>
        private Reply Login(FormData form, int endpointType)
        {
            int userType = ParseInt(form.Text("logintype"), endpointType);
            int failure = userType == 2 ? 3 : 1;
            string phone = form.Text("username");
            if (phone.Length == 0)
            {
                return Error(failure);
            }
            User user = FindUser(userType, phone);
            if (user == null)
            {
                return userType == 2 ? Error(failure) : Status(34);
            }
            if (!CheckPassword(user, form.Text("password")))
            {
                return userType == 2 ? Error(failure) : Error(33);
            }
            Bind(user, form.Text("imei"));
            return Status(userType == 2 ? 2 : -1);
        }

        /// <summary>#3: the app sends no usertype, so registration makes a personal account.</summary>
        private Reply RegisterRequest(FormData form)
        {
            string phone = form.Text("phonenumber");
            if (phone.Length == 0)
            {
                return Error(5);
            }
            User user = Register(1, phone, form.Text("password"), form.Text("imei"));
            if (user == null)
            {
                return Status(6);
            }
            return Reply.Json(new JsonObject { ["status"] = 4, ["gold"] = user.Gold });
        }

        /// <summary>#4: the account of that type bound to the device; the status follows usertype.</summary>
        private Reply AutoLogin(FormData form)
        {
            int userType = ParseInt(form.Text("usertype"), 1);
            string imei = form.Text("imei");
            User user = imei.Length == 0 ? null : Users.Values.FirstOrDefault(u => u.UserType == userType && u.Imei == imei);
            if (user == null)
            {
                return Status(0);
            }
            return Status(userType == 2 ? 2 : -1);
        }

        private Reply Logout(FormData form)
        {
            User user = RequestUser(form);
            if (user == null)
            {
                return Error(8);
            }
            user.Imei = null;
            return Status(7);
        }

        private Reply FeedbackRequest(FormData form)
        {
            string text = form.Text("feedback");
            if (text.Trim().Length == 0)
            {
                return Error(22);
            }
            Feedbacks.Add(new Feedback { Phone = form.Text("username"), UserType = ParseInt(form.Text("usertype"), 1), Text = text });
            return Status(21);
        }

        private Reply UserInfo(FormData form)
        {
            User user = RequestUser(form);
            if (user == null)
            {
                return Error(24);
            }
            return Reply.Json(new JsonObject { ["status"] = 29, ["jifen"] = user.Points, ["gold"] = user.Gold, ["level"] = user.Level });
        }

        /// <summary>#8: a newer server version answers 19; otherwise exactly {"error":20}.</summary>
        private Reply AppUpdate(FormData form)
        {
            if (CompareVersions(form.Text("version"), ServerAppVersion) >= 0)
            {
                return Reply.Json("{\"error\":20}");
            }
            string system = form.Text("systemtype").Length == 0 ? "android" : form.Text("systemtype");
            string path = Prefix + "appdownload.html?systemtype=" + Uri.EscapeDataString(system) + "&version=" + ServerAppVersion;
            return Reply.Json(new JsonObject { ["status"] = 19, ["appversion"] = ServerAppVersion, ["apppath"] = path });
        }

        /// <summary>#9: scan is 0 when the page is bought (the model may be shown), 1 when it still has to be paid.</summary>
        private Reply Ar(FormData form)
        {
            Page page = FindPage(form.Text("imageid"));
            if (page == null)
            {
                return Error(26);
            }
            User user = RequestUser(form);
            bool bought = user != null && user.BoughtPages.Contains(page.Id);
            return Reply.Json(new JsonObject { ["status"] = 25, ["scan"] = bought ? 0 : 1 });
        }

        private Reply TaskList(FormData form)
        {
            User user = RequestUser(form);
            if (user == null)
            {
                return Error(36);
            }
            return Reply.Json(new JsonObject
            {
                ["status"] = 35,
                ["perfectmember"] = user.PerfectMember,
                ["signin"] = SignedInToday(user) ? "1" : "0",
                ["signinnum"] = user.SignInDays,
            });
        }

        /// <summary>#11: once a day; consecutive days count up to 7, then start again at 1.</summary>
        private Reply SignIn(FormData form)
        {
            User user = RequestUser(form);
            if (user == null || SignedInToday(user))
            {
                return Error(18);
            }
            DateTime today = DateTime.Today;
            bool consecutive = user.LastSignIn.HasValue && user.LastSignIn.Value == today.AddDays(-1) && user.SignInDays < 7;
            user.SignInDays = consecutive ? user.SignInDays + 1 : 1;
            user.LastSignIn = today;
            AddPoints(user, SignInPoints);
            return Reply.Json(new JsonObject { ["status"] = 17, ["jifen"] = user.Points, ["signinnum"] = user.SignInDays });
        }

        /// <summary>#12 / #13: stores the file and adds points; image answers 9 with jifen, video answers 11.</summary>
        private Reply Upload(FormData form, string kind)
        {
            string field = kind == "image" ? "image" : "video";
            int failure = kind == "image" ? 10 : 12;
            User user = RequestUser(form);
            byte[] data = form.Bytes(field + "data");
            if (user == null || data == null || data.Length == 0)
            {
                return Error(failure);
            }
            user.Uploads.Add(StoreFile(form, kind, field));
            AddPoints(user, kind == "image" ? UploadImagePoints : UploadVideoPoints);
            if (kind == "image")
            {
                return Reply.Json(new JsonObject { ["status"] = 9, ["jifen"] = user.Points });
            }
            return Status(11);
        }

        /// <summary>#14 / #15: stores the file and answers its public URL; jifentype 1 means the share earns points once.</summary>
        private Reply Share(FormData form, string kind)
        {
            string field = kind == "image" ? "shareimage" : "sharevideo";
            int failure = kind == "image" ? 14 : 16;
            User user = RequestUser(form);
            byte[] data = form.Bytes(field + "data");
            if (user == null || data == null || data.Length == 0)
            {
                return Error(failure);
            }
            StoredFile file = StoreFile(form, kind, field);
            user.Shares.Add(file);
            return Reply.Json(new JsonObject
            {
                ["status"] = kind == "image" ? 13 : 15,
                [kind == "image" ? "shareimagepath" : "sharevideopath"] = file.Url,
                ["jifentype"] = 1,
            });
        }

        /// <summary>#18: rewards the oldest share not yet rewarded; none left answers 41.</summary>
        private Reply ShareSuccess(FormData form)
        {
            User user = RequestUser(form);
            StoredFile share = user == null ? null : user.Shares.FirstOrDefault(s => !s.Rewarded);
            if (share == null)
            {
                return Error(41);
            }
            share.Rewarded = true;
            AddPoints(user, SharePoints);
            return Reply.Json(new JsonObject { ["status"] = 40, ["jifen"] = user.Points });
        }

        /// <summary>#16: the pages of a batch newer than the sent one, or {"status":0} when there are none.</summary>
        private Reply HotUpdate(FormData form)
        {
            int batch = ParseInt(form.Text("batch"), 0);
            List<Page> newer = Pages.Where(p => p.Batch > batch).ToList();
            if (newer.Count == 0)
            {
                return Status(0);
            }
            JsonArray list = new JsonArray();
            foreach (Page page in newer)
            {
                list.Add(new JsonObject { ["imageID"] = page.Id, ["imagePath"] = ImageUrl(page.Id) });
            }
            return Reply.Json(new JsonObject { ["status"] = 31, ["imagepath"] = Prefix + "images/", ["hotimagelist"] = list });
        }

        /// <summary>
        /// #17: the app sends modelpay as it last heard it (0 before paying); the server decides from
        /// its own state. A page already bought is not charged again.
        /// </summary>
        private Reply SubGold(FormData form)
        {
            Page page = FindPage(form.Text("imageid"));
            User user = RequestUser(form);
            if (page == null || user == null)
            {
                return Error(39);
            }
            if (!user.BoughtPages.Contains(page.Id))
            {
                if (user.Gold < page.Price)
                {
                    return Error(42);
                }
                user.Gold -= page.Price;
                user.BoughtPages.Add(page.Id);
            }
            return Reply.Json(new JsonObject { ["status"] = 38, ["modelpay"] = 1 });
        }

        /// <summary>#19: modelpath is exactly {wwwmodel}{imageid}.assetbundle, the form of the app's record.</summary>
        private Reply ModelPath(FormData form)
        {
            Page page = FindPage(form.Text("imageid"));
            if (page == null)
            {
                return Error(28);
            }
            User user = RequestUser(form);
            bool bought = user != null && user.BoughtPages.Contains(page.Id);
            return Reply.Json(new JsonObject { ["status"] = 27, ["modelpath"] = ModelUrl(page.Id), ["modelpay"] = bought ? 1 : 0 });
        }

        private Reply TaskUserData(FormData form)
        {
            User user = RequestUser(form);
            if (user == null)
            {
                return Error(24);
            }
            return Reply.Json(new JsonObject { ["status"] = 23, ["perfectmember"] = user.PerfectMember });
        }

        // ---------------------------------------------------------------- PC login by QR code

        /// <summary>The GET on a QR code's URL: res "1" while that login waits (and marks it scanned), else "0".</summary>
        private Reply ScanPcLogin(string token)
        {
            PcLogin login = PcLogins.FirstOrDefault(l => l.Token == token);
            if (login == null || !login.Waiting)
            {
                return Reply.Json(new JsonObject { ["res"] = "0" });
            }
            login.Scanned = true;
            return Reply.Json(new JsonObject { ["res"] = "1" });
        }

        /// <summary>
        /// {wwwokloginpc}/username/{u}/password/{p}/type/{t}.html. The request names no login, so it
        /// completes the most recently scanned waiting login, else the most recent waiting one.
        /// red 2: done; red 1: unknown user or wrong password; red 3: no login is waiting.
        /// </summary>
        private Reply OkLoginPc(Dictionary<string, string> pairs)
        {
            User user = FindUser(ParseInt(Pair(pairs, "type"), 1), Pair(pairs, "username"));
            if (user == null || !CheckPassword(user, Pair(pairs, "password")))
            {
                return Reply.Json(new JsonObject { ["res"] = "0", ["red"] = 1 });
            }
            PcLogin login = PcLogins.LastOrDefault(l => l.Waiting && l.Scanned) ?? PcLogins.LastOrDefault(l => l.Waiting);
            if (login == null)
            {
                return Reply.Json(new JsonObject { ["res"] = "0", ["red"] = 3 });
            }
            login.Waiting = false;
            login.Phone = user.Phone;
            login.UserType = user.UserType;
            return Reply.Json(new JsonObject { ["res"] = "0", ["red"] = 2 });
        }

        // ---------------------------------------------------------------- web pages

        private Reply UserDataPage(Dictionary<string, string> pairs)
        {
            int userType = ParseInt(Pair(pairs, "type"), 1);
            string phone = Pair(pairs, "username");
            string password = Pair(pairs, "password");
            User user = FindUser(userType, phone);
            if (user == null || !CheckPassword(user, password))
            {
                return Reply.Html("Profile", "<p>Unknown user or wrong password: " + Encode(phone) + "</p>");
            }
            string body = "<p>user " + Encode(user.Phone) + ", type " + user.UserType + "</p>"
                + "<p>profile complete: " + (user.PerfectMember == "1" ? "yes" : "no") + "</p>"
                + "<form method=\"post\" action=\"" + Prefix + "userdata/save\">"
                + "<input type=\"hidden\" name=\"type\" value=\"" + user.UserType + "\">"
                + "<input type=\"hidden\" name=\"username\" value=\"" + Encode(user.Phone) + "\">"
                + "<input type=\"hidden\" name=\"password\" value=\"" + Encode(password) + "\">"
                + "<input name=\"nickname\"><button type=\"submit\">Save</button></form>";
            return Reply.Html("Profile", body);
        }

        /// <summary>The profile form: saving it completes the profile (perfectmember "1").</summary>
        private Reply SaveUserData(FormData form)
        {
            User user = FindUser(ParseInt(form.Text("type"), 1), form.Text("username"));
            if (user == null || !CheckPassword(user, form.Text("password")))
            {
                return Reply.Html("Profile", "<p>Unknown user or wrong password: " + Encode(form.Text("username")) + "</p>");
            }
            user.PerfectMember = "1";
            return Reply.Html("Profile", "<p>user " + Encode(user.Phone) + ": profile saved</p>");
        }

        private Reply NewsPage(string phone, Dictionary<string, string> pairs)
        {
            User user = FindUser(ParseInt(StripExtension(Pair(pairs, "type"), ".html"), 1), phone);
            if (user == null)
            {
                return Reply.Html("Messages", "<p>No messages for " + Encode(phone) + "</p>");
            }
            StringBuilder items = new StringBuilder();
            items.Append("<li>Welcome, " + Encode(user.Phone) + ". You started with " + StartingGold + " gold.</li>");
            foreach (string pageId in user.BoughtPages.OrderBy(id => id))
            {
                items.Append("<li>Page " + pageId + " unlocked.</li>");
            }
            foreach (StoredFile file in user.Uploads)
            {
                items.Append("<li>Your " + file.Kind + " " + Encode(file.Name) + " was received.</li>");
            }
            return Reply.Html("Messages", "<p>user " + Encode(user.Phone) + "</p><ul>" + items + "</ul>");
        }

        private Reply SpacePage(Dictionary<string, string> pairs)
        {
            string phone = StripExtension(Pair(pairs, "username"), ".html");
            User user = FindUser(ParseInt(Pair(pairs, "type"), 1), phone);
            if (user == null)
            {
                return Reply.Html("Space", "<p>Unknown user " + Encode(phone) + "</p>");
            }
            StringBuilder items = new StringBuilder();
            foreach (StoredFile file in user.Uploads)
            {
                items.Append("<li><a href=\"" + file.Url + "\">" + Encode(file.Name) + "</a> " + Encode(file.Caption) + "</li>");
            }
            return Reply.Html("Space", "<p>user " + Encode(user.Phone) + ", " + user.Uploads.Count + " works</p><ul>" + items + "</ul>");
        }

        /// <summary>Points exchange: shows the points. Nothing here gives gold.</summary>
        private Reply ExchangePage(Dictionary<string, string> pairs)
        {
            string phone = Pair(pairs, "username");
            User user = FindUser(ParseInt(Pair(pairs, "type"), 1), phone);
            if (user == null || !CheckPassword(user, StripExtension(Pair(pairs, "password"), ".html")))
            {
                return Reply.Html("Points exchange", "<p>Unknown user or wrong password: " + Encode(phone) + "</p>");
            }
            return Reply.Html("Points exchange", "<p>user " + Encode(user.Phone) + " has " + user.Points + " points</p><p>No exchange is open.</p>");
        }

        /// <summary>Recharge: shows the gold. Billing stays unpaid: this page never adds gold.</summary>
        private Reply RechargePage(Dictionary<string, string> pairs)
        {
            string phone = StripExtension(Pair(pairs, "username"), ".html");
            User user = FindUser(ParseInt(Pair(pairs, "type"), 1), phone);
            if (user == null)
            {
                return Reply.Html("Recharge", "<p>Unknown user " + Encode(phone) + "</p>");
            }
            return Reply.Html("Recharge", "<p>user " + Encode(user.Phone) + " has " + user.Gold + " gold</p><p>Payment is not available.</p>");
        }

        private Reply PasswordPage(string typeText)
        {
            int userType = ParseInt(typeText, 1);
            string kind = userType == 2 ? "enterprise" : "personal";
            return Reply.Html("Password retrieval", "<p>" + kind + " account (type " + userType + ")</p><p>Please contact customer service to reset the password.</p>");
        }

        private Reply OpeningPage()
        {
            return Reply.Html("Welcome", "<p>" + Pages.Count + " colouring pages are ready to colour.</p>");
        }

        private Reply AppDownloadPage(FormData form)
        {
            string system = form.Text("systemtype").Length == 0 ? "android" : form.Text("systemtype");
            return Reply.Html("App download", "<p>version " + ServerAppVersion + " for " + Encode(system) + "</p>");
        }

        // ---------------------------------------------------------------- files

        private static Reply PageImage(string id)
        {
            Page page = FindPage(id);
            return page == null ? Reply.Error(404, "Unknown page " + id) : Reply.Data("image/png", Png.Filled(64, 64, 255, 255, 255));
        }

        /// <summary>The bundle stand-in: its bytes are the UTF-8 text of the model name.</summary>
        private static Reply ModelBundle(string id)
        {
            Page page = FindPage(id);
            return page == null ? Reply.Error(404, "Unknown page " + id) : Reply.Data("application/octet-stream", Encoding.UTF8.GetBytes(page.ModelName));
        }

        private Reply StoredFileData(string name)
        {
            int dot = name.IndexOf('.');
            int id = ParseInt(dot < 0 ? name : name.Substring(0, dot), -1);
            StoredFile file = Users.Values.SelectMany(u => u.Uploads.Concat(u.Shares)).FirstOrDefault(f => f.Id == id);
            if (file == null)
            {
                return Reply.Error(404, "Unknown file " + name);
            }
            return Reply.Data(file.Kind == "image" ? "image/png" : "video/mp4", file.Data);
        }

        private static Reply BundleText(string name)
        {
            switch (name)
            {
                case "imagesURL.txt":
                    JsonArray images = new JsonArray();
                    foreach (Page page in Pages)
                    {
                        images.Add(new JsonObject { ["imageID"] = page.Id, ["imagePath"] = ImageUrl(page.Id) });
                    }
                    return Reply.Json(images);
                case "modelURL.txt":
                    JsonArray models = new JsonArray();
                    foreach (Page page in Pages)
                    {
                        models.Add(new JsonObject { ["modelName"] = page.ModelName, ["androidModelURL"] = ModelUrl(page.Id), ["iosModelURL"] = ModelUrl(page.Id) });
                    }
                    return Reply.Json(models);
                case "versionUrl.txt":
                    return Reply.Text(Pages.Max(p => p.Batch).ToString());
                default:
                    return Reply.Error(404, "Unknown file " + name);
            }
        }

        // ---------------------------------------------------------------- helpers

        public static string ImageUrl(string pageId)
        {
            return Prefix + "images/" + pageId + ".png";
        }

        public static string ModelUrl(string pageId)
        {
            return Prefix + "models/" + pageId + ".assetbundle";
        }

        public static Page FindPage(string id)
        {
            return Pages.FirstOrDefault(p => p.Id == id);
        }

        /// <summary>The account named by username and usertype; none without a usertype.</summary>
        private User RequestUser(FormData form)
        {
            return FindUser(ParseInt(form.Text("usertype"), 0), form.Text("username"));
        }

        private static bool CheckPassword(User user, string password)
        {
            return user.Password == password;
        }

        /// <summary>Binds the device to this account; another account of the same type loses it.</summary>
        private void Bind(User user, string imei)
        {
            if (string.IsNullOrEmpty(imei))
            {
                return;
            }
            foreach (User other in Users.Values.Where(u => u.UserType == user.UserType && u.Imei == imei))
            {
                other.Imei = null;
            }
            user.Imei = imei;
        }

        private bool SignedInToday(User user)
        {
            return user.LastSignIn.HasValue && user.LastSignIn.Value == DateTime.Today;
        }

        /// <summary>Points raise the level: 100 for level 1, 300 for 2, 1000 for 3.</summary>
        private static void AddPoints(User user, int points)
        {
            user.Points += points;
            user.Level = user.Points >= 1000 ? 3 : user.Points >= 300 ? 2 : user.Points >= 100 ? 1 : 0;
        }

        private StoredFile StoreFile(FormData form, string kind, string field)
        {
            nextFileId++;
            string extension = kind == "image" ? ".png" : ".mp4";
            return new StoredFile
            {
                Id = nextFileId,
                Kind = kind,
                Name = form.Text(field + "name"),
                FileName = form.FileName(field + "data"),
                Caption = form.Text("intruduce"),
                Data = form.Bytes(field + "data"),
                Url = Prefix + "files/" + nextFileId + extension,
            };
        }

        /// <summary>Reads key/value pairs from path pieces such as type/1/username/138.../password/x.html.</summary>
        private static Dictionary<string, string> PathPairs(string[] segments, int start)
        {
            Dictionary<string, string> pairs = new Dictionary<string, string>();
            for (int i = start; i + 1 < segments.Length; i += 2)
            {
                pairs[segments[i]] = segments[i + 1];
            }
            return pairs;
        }

        /// <summary>A pair's value; a final ".html" is dropped, as the last piece of a page URL carries it.</summary>
        private static string Pair(Dictionary<string, string> pairs, string key)
        {
            string value;
            return pairs.TryGetValue(key, out value) ? StripExtension(value, ".html") : string.Empty;
        }

        private static string StripExtension(string value, string extension)
        {
            return value.EndsWith(extension, StringComparison.OrdinalIgnoreCase) ? value.Substring(0, value.Length - extension.Length) : value;
        }

        private static int ParseInt(string text, int fallback)
        {
            int value;
            return int.TryParse(text, out value) ? value : fallback;
        }

        /// <summary>Compares "a.b.c" versions part by part; a missing or unreadable part counts as 0.</summary>
        private static int CompareVersions(string left, string right)
        {
            string[] a = (left ?? string.Empty).Split('.');
            string[] b = right.Split('.');
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                int x = i < a.Length ? ParseInt(a[i], 0) : 0;
                int y = i < b.Length ? ParseInt(b[i], 0) : 0;
                if (x != y)
                {
                    return x.CompareTo(y);
                }
            }
            return 0;
        }

        private static string Encode(string text)
        {
            return WebUtility.HtmlEncode(text ?? string.Empty);
        }
    }
}
