/*
 * Runs the in-game chat. It drives a chat client, mirrors its channels as tabs in a ChatPanel
 * view, and turns typed slash commands into local actions or server operations. Start wires
 * alliance, game-state and network events. GameStateManager_InitComplete then leads through
 * Initialize and Connect. Update must pump the client every frame, because the IChatClientListener
 * callbacks (OnConnected, OnSubscribed, OnGetMessages and the rest) are only delivered from inside
 * Service. The code keeps the current channel name, the private-chat flag and the name-to-tab
 * dictionary consistent: ShowChannel sets them, and the subscribe and unsubscribe callbacks add
 * and remove tabs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Assets.Code.GameStateManagement;
using Starborne.Client.Assets.Code.WebCore;
using Assets.UI_Resources.UI_Scripts.Panels.Chat;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.Chat;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Prosper;
using Prosper.Board;
using Prosper.Entities.Alliances;
using Prosper.Entities.Stations;
using Prosper.Managers;
using Prosper.Messages;
using Prosper.UI;
using Starborne.Client.Handlers;
using Starborne.Commons.Entities;
using Starborne.Commons.GameMessages.Chat;
using Starborne.Commons.Networking;
using Starborne.Commons.Responses.Stations;
using UnityEngine;
using UnityEngine.EventSystems;
using AllianceHandler = Starborne.Client.Handlers.AllianceHandler;
using Input = UnityEngine.Input;

namespace Assets.UI_Resources.UI_Scripts.Panels
{
    /// <summary>
    /// Singleton presenter that is also the chat client's listener, since Connect passes this
    /// object into the ChatClient constructor.
    /// </summary>
    public class ChatPanelPresenter : SingletonMonoBehaviour<ChatPanelPresenter>,
        IChatClientListener
    {
        /// <summary>
        /// Optional inspector reference; when it is left empty, View fills it from a ChatPanel on
        /// the same GameObject.
        /// </summary>
        [SerializeField]
        private ChatPanel _view;

        /// <summary>
        /// Lazily resolves the view on first access, so methods called before Start still get a
        /// view, provided a ChatPanel sits on this object.
        /// </summary>
        public ChatPanel View
        {
            get { return _view ?? (_view = GetComponent<ChatPanel>()); }
        }

        /// <summary>
        /// Posted to the first channel of each completed subscription batch in OnSubscribed, so it
        /// can appear more than once per session.
        /// </summary>
        private const string _welcomeMessage =
            "<style=\"ternary\">Welcome to Starborne. Type /help to list commands.</style>";

        /// <summary>
        /// Built once in Awake and posted by the /help command.
        /// </summary>
        private string _helpText;

        /// <summary>
        /// Channel names subscribed in OnConnected; when this is null or empty, nothing is
        /// subscribed at all, not even the alliance channel.
        /// </summary>
        public string[] DefaultChannelsToJoinOnConnect;
        /// <summary>
        /// Number of past messages requested per channel when OnConnected subscribes.
        /// </summary>
        public int HistoryLengthToFetch;
        /// <summary>
        /// Copied onto the client's MessageLimit just before each Connect call.
        /// </summary>
        public int MessageLimit;

        /// <summary>
        /// Created once in Connect and reused across reconnects; most handlers return early while
        /// it is null.
        /// </summary>
        private ChatClient _client;
        private string _userName;
        /// <summary>
        /// Set only by ShowChannel; the send path, the /clear command and the incoming-message
        /// routing all compare against it.
        /// </summary>
        private string _currentChannelName;
        /// <summary>
        /// One tab per channel, keyed by channel name; OnSubscribed, AddChannel and
        /// OnPrivateMessage add entries, and OnUnsubscribed destroys and removes them.
        /// </summary>
        private Dictionary<string, ChatChannelItem> _channelItems;

        /// <summary>
        /// Mirrors the IsPrivate flag of the channel last shown; plain text is then sent as a
        /// private message instead of being published.
        /// </summary>
        private bool _doingPrivateChat;
        /// <summary>
        /// Local-only channel: OnConnected inserts it straight into the client's public channel
        /// table without subscribing, so its messages come only from AddMessageToChannel.
        /// </summary>
        private string _notificationChannelName = "Log";

        /// <summary>
        /// Builds the help text with rich-text style tags, one command per line between the opening
        /// and closing tags.
        /// </summary>
        private void Awake()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<style=\"ternary\">");
            sb.AppendLine("/tell <username> <message> send private message to user.");
            sb.AppendLine("/clear clears the current chat tab. Private chats get closed.");
            sb.AppendLine("/help gets this help message.");
            sb.Append("</style>");

            _helpText = sb.ToString();
        }

        /// <summary>
        /// Keeps the presenter alive across scene loads and registers every event handler that
        /// OnDestroy later removes.
        /// </summary>
        [UsedImplicitly]
        private void Start()
        {
            _channelItems = new Dictionary<string, ChatChannelItem>();

            View.ClearChannels();
            View.ClearMessages();

            // The chat connection and its tabs survive scene changes because this object is never
            // unloaded.
            DontDestroyOnLoad(gameObject);
            // Keeps Update, and so the client's Service pump, running while the application is
            // unfocused.
            Application.runInBackground = true;

            // These are static events, so the handlers must be removed again in OnDestroy or the
            // events would keep calling into a destroyed object.
            AllianceHandler.AllianceMemberJoined += AllianceHandler_AllianceMemberJoined;
            AllianceHandler.AllianceMemberLeft += AllianceHandler_AllianceMemberLeft;
            AllianceHandler.AlliancesDisbanded += AllianceHandler_AllianceDisbanded;
            AllianceHandler.AlliancesAdded += AllianceHandler_AllianceAdded;

            GameStateManager.InitComplete += GameStateManager_InitComplete;

            NetworkRelay.AddListener(EventCode.ALLIANCE_DESCRIPTION_CHANGED, OnAllianceMotdChanged);
            NetworkRelay.AddListener(EventCode.ADMIN_MESSAGE_SENT, OnAdminMessageReceived);
        }

        /// <summary>
        /// Disconnects the client and undoes every subscription made in Start, in the same set,
        /// before clearing the view.
        /// </summary>
        [UsedImplicitly]
        public override void OnDestroy()
        {
            base.OnDestroy();
            if (_client != null)
            {
                _client.Disconnect();
            }

            AllianceHandler.AllianceMemberJoined -= AllianceHandler_AllianceMemberJoined;
            AllianceHandler.AllianceMemberLeft -= AllianceHandler_AllianceMemberLeft;
            AllianceHandler.AlliancesDisbanded -= AllianceHandler_AllianceDisbanded;
            AllianceHandler.AlliancesAdded -= AllianceHandler_AllianceAdded;

            GameStateManager.InitComplete -= GameStateManager_InitComplete;

            NetworkRelay.RemoveListener(EventCode.ALLIANCE_DESCRIPTION_CHANGED, OnAllianceMotdChanged);
            NetworkRelay.RemoveListener(EventCode.ADMIN_MESSAGE_SENT, OnAdminMessageReceived);

            View.ClearChannels();
            View.ClearMessages();
        }

        /// <summary>
        /// Disconnects on quit too; OnDestroy does the same.
        /// </summary>
        public void OnApplicationQuit()
        {
            if (_client != null)
            {
                _client.Disconnect();
            }
        }

        /// <summary>
        /// On the first init the view is reset and Initialize picks the user name. On later inits
        /// the existing client is reused, and Connect does nothing unless the client is
        /// uninitialized or disconnected.
        /// </summary>
        private void GameStateManager_InitComplete()
        {
            if (_client != null)
            {
                Connect();

                return;
            }

            View.ClearChannels();
            View.ClearMessages();

            Initialize();
        }

        /// <summary>
        /// Posts the new alliance description into the alliance channel, but only while that
        /// channel is the one on screen; in any other case the update is dropped, not stored.
        /// </summary>
        private void OnAllianceMotdChanged(EventData data)
        {
            string description = (string)data.Parameters.Get(ParameterCode.AllianceDescription);

            if (Player.Me == null)
                return;

            if (_client == null)
                return;

                Alliance playersAlliance = Player.Me.Alliance();
            if (playersAlliance == null)
                return;

            // The tab check means the player must already be subscribed to the alliance channel.
            if (!_channelItems.ContainsKey(playersAlliance.Name))
                return;

            if (_currentChannelName.Equals(playersAlliance.Name))
            {
                AddMessageToSelectedChannel("[Message of the Day Updated]: " + description);
            }
        }

        /// <summary>
        /// Shows admin broadcasts as a popup panel, not as chat text, with the message placed below
        /// an "ATTENTION" heading.
        /// </summary>
        private void OnAdminMessageReceived(EventData data)
        {
            String message = (string)data.Parameters.Get(ParameterCode.AdminMessage);
            GenericInfo info = SingletonMonoBehaviour<UI_PanelManager>.Instance.Show<GenericInfo>();

            string adminMessage = string.Format("ATTENTION \n\n{0}", message);
            info.Setup(adminMessage); 
        }
         
        /// <summary>
        /// Subscribes to the player's alliance channel when that alliance appears in the added
        /// batch and has no tab yet; the tab itself is created later in OnSubscribed.
        /// </summary>
        private void AllianceHandler_AllianceAdded(Alliance[] alliances)
        {
            if (Player.Me == null)
                return; 
            if (_client == null)
                return;

            Alliance playersAlliance = Player.Me.Alliance();
            if (playersAlliance == null)
                return;

            // Uses the array's Contains, so the match is by the Alliance type's equality.
            if (alliances.Contains(playersAlliance))
            {
                if (!_channelItems.ContainsKey(playersAlliance.Name))
                {
                    _client.Subscribe(new[] {playersAlliance.Name});
                }
            }
        }

        /// <summary>
        /// Unsubscribes from every disbanded alliance that has a tab; the tabs are removed in
        /// OnUnsubscribed, not here.
        /// </summary>
        private void AllianceHandler_AllianceDisbanded(Alliance[] alliances)
        {
            if (_client == null)
                return;

            foreach (Alliance alliance in alliances)
            {
                if (_channelItems.ContainsKey(alliance.Name))
                {
                    _client.Unsubscribe(new[] {alliance.Name});
                }
            }
        }

        /// <summary>
        /// If the local player is the one leaving, that alliance's channel is unsubscribed.
        /// Otherwise a notice is shown, but only for the player's own alliance and only while its
        /// channel is on screen.
        /// </summary>
        private void AllianceHandler_AllianceMemberLeft(Alliance alliance, Player player)
        {
            if (Player.Me == null)
                return;

            if (_client == null)
                return;

            Alliance playersAlliance = Player.Me.Alliance();

            // Checked before the null alliance test, because after leaving the player may no
            // longer have an alliance, yet the old channel still has to be left.
            if (Player.Me == player)
            {
                if (_channelItems.ContainsKey(alliance.Name))
                {
                    _client.Unsubscribe(new[] {alliance.Name});
                }

                return;
            }

            if (playersAlliance == null)
                return;

            if (playersAlliance != alliance)
                return;

            if (!_channelItems.ContainsKey(playersAlliance.Name))
                return;
                
            string leftMessage = player.Name + " has left the alliance.";

            // AddMessageToChannel would also store the notice, but the check here means it is
            // never recorded for a channel that is not being viewed.
            if (_currentChannelName.Equals(playersAlliance.Name))
            {
                AddMessageToChannel(alliance.Name, leftMessage);
            }
        }

        /// <summary>
        /// Same gating as the leave notice: the player's own alliance, an existing tab, and the
        /// alliance channel on screen.
        /// </summary>
        private void AllianceHandler_AllianceMemberJoined(Alliance alliance, Player player)
        {
            if (Player.Me == null)
                return;

            if (_client == null)
                return;

            Alliance playersAlliance = Player.Me.Alliance();

            if (playersAlliance == null)
                return;

            if (playersAlliance != alliance)
                return;

            if (!_channelItems.ContainsKey(playersAlliance.Name))
                return;

            string joinedMessage = player.Name + " has joined the alliance.";

            if (_currentChannelName.Equals(playersAlliance.Name))
            {
                AddMessageToChannel(alliance.Name, joinedMessage);
            }
        }

        /// <summary>
        /// The first call takes the player's name; later calls keep the name already stored.
        /// </summary>
        private void Initialize()
        {
            if (string.IsNullOrEmpty(_userName))
            {
                _userName = Player.Me.Name;
            }

            Connect();

            Debug.Log("Connecting to chat as: " + _userName);
        }

        /// <summary>
        /// Idempotent connect. The client is created once, and Connect is called only from the
        /// Uninitialized or Disconnected state, so a repeated call while connecting or connected
        /// does nothing.
        /// </summary>
        private void Connect()
        {
            if (_client == null)
            {
                _client = new ChatClient(this, ConnectionProtocol.Udp);
            }

            // Any other state means a connection is already in progress or up, and calling Connect
            // again is skipped.
            if (_client.State == ChatState.Uninitialized || _client.State == ChatState.Disconnected)
            {
                string appId = ChatSettings.Instance.AppId;

                // The limit must be set before connecting so that it applies to channels created
                // by the subscriptions that follow.
                _client.MessageLimit = MessageLimit;
                _client.Connect(appId, "1.0", new AuthenticationValues(_userName));
            }
        }

        /// <summary>
        /// Sends only while Return or KeypadEnter is held, so ending the edit any other way, such
        /// as clicking elsewhere, leaves the text unsent.
        /// </summary>
        public void OnEnterSend()
        {
            if (Input.GetKey(KeyCode.Return) || Input.GetKey(KeyCode.KeypadEnter))
            {
                SendChatMessage(View.ChatInputField.text);
                View.ChatInputField.text = string.Empty;
            }
        }

        /// <summary>
        /// Unlike OnEnterSend, this first checks that the input field exists.
        /// </summary>
        public void OnClickSend()
        {
            if (View.ChatInputField != null)
            {
                SendChatMessage(View.ChatInputField.text);
                View.ChatInputField.text = string.Empty;
            }
        }

        /// <summary>
        /// Parses one input line. A first word starting with "/" selects a command; anything else
        /// is wrapped as a JSON chat message and sent to the current channel, privately or
        /// publicly. Empty input and the /tell failures return before the input field is
        /// deselected; every other path ends in DeselectInputField.
        /// </summary>
        private void SendChatMessage(string inputLine)
        {
            if (string.IsNullOrEmpty(inputLine))
            {
                return;
            }

            // The time is stamped here in UTC, and only the /tell and plain-text paths serialize
            // this object.
            JsonChatMessage jsonChatMessage = new JsonChatMessage
            {
                Time = DateTime.UtcNow
            };

            // Turns map coordinates into clickable links before any command parsing. For example,
            // "meet at [12,-3]" becomes "meet at " followed by the link markup wrapping "[12,-3]"
            // with hex(12,-3). Each coordinate allows an optional minus and one to three digits,
            // so "[1234,5]" is left untouched.
            Regex reg = new Regex(@"\[(\-?[0-9]{1,3})\,(\-?[0-9]{1,3})\]");
            string replacement = "<style=\"primary\"><link=\"hex($1,$2)\">$0</link></color>";

            inputLine = reg.Replace(inputLine, replacement);

            // Splits on single spaces only. "/tell Bob hi there" gives the action "/tell" and the
            // arguments Bob, hi and there; a double space yields an empty argument.
            string[] commands = inputLine.Split(' ');

            // Most commands match case-sensitively. /goto, /distance, /debug and /admin are
            // lowercased first, and /GiveMePacks ignores case.
            if (commands.Any() && commands.First().StartsWith("/"))
            {
                string action = commands.First();

                List<string> arguments = commands.Skip(1).ToList();

                // Lines that match no command outside the admin branch are dropped without any
                // feedback.
                if (action.Equals("/help"))
                {
                    PostHelpToCurrentChannel();
                }
                else if (action.Equals("/state"))
                {
                    // The first argument must be an integer, or int.Parse throws; it is used both
                    // as the status code and as its status message text.
                    if (arguments.Any())
                    {
                        int id = int.Parse(arguments.First());

                        _client.SetOnlineStatus(id, new[] {id.ToString()});
                    }
                }
                else if (action.ToLower().Equals("/goto"))
                {
                    // Every failure is raised as an ArgumentException, and the catch below prints
                    // its message into the current channel instead of moving the camera.
                    try
                    {
                        if (!arguments.Any() || arguments.Count() < 2)
                            throw new ArgumentException("Not enough arguments, expecting 2 integers.");

                        // The parsed values go straight into the struct's Q and R fields through
                        // the out arguments; "/goto 5 -2" targets Q=5, R=-2.
                        HexIndex goLocation = default(HexIndex);
                        if (!(int.TryParse(arguments[0], out goLocation.Q) &&
                              int.TryParse(arguments[1], out goLocation.R)))
                            throw new ArgumentException("Coordinates must be valid integers. Parse failure."); 

                        // The camera moves only to coordinates that have a map cell.
                        if (!Cell.ExistsAt(goLocation))
                            throw new ArgumentException("Coordinates outside the bounds of the map. Hextile not found"); 

                        RtsCameraControl.Instance.GoToHex(goLocation);

                        string goMessage = string.Format("Goto {0}", goLocation.ToMapLink("[{0},{1}]", "primary"));
                        AddMessageToSelectedChannel(goMessage);
                    }
                    catch (ArgumentException e)
                    {
                        AddMessageToSelectedChannel(e.Message);
                    }
                }
                else if (action.ToLower().Equals("/distance"))
                {
                    try
                    {
                        // Needs two coordinate pairs: "/distance 0 0 3 -1" measures from (0,0) to
                        // (3,-1). Extra arguments are ignored.
                        if (arguments.Count < 4)
                            throw new ArgumentException("Not enough arguments, expecting 4 integers.");

                        HexIndex first = default(HexIndex);
                        HexIndex second = default(HexIndex);

                        if (!(int.TryParse(arguments[0], out first.Q) && int.TryParse(arguments[1], out first.R) &&
                              int.TryParse(arguments[2], out second.Q) && int.TryParse(arguments[3], out second.R)))
                            throw new ArgumentException(
                                "Coordinates must be two valid integers each. Parse failure."); 

                        // The hex distance comes from HexIndex.DistanceTo, and both ends are
                        // echoed as map links in the result line.
                        int distance = first.DistanceTo(second);

                        string goMessage = string.Format("Distance from {0} to {1} is {2}",
                            first.ToMapLink("[{0},{1}]", "primary"), second.ToMapLink("[{0},{1}]", "primary"), distance);
                        AddMessageToSelectedChannel(goMessage);
                    }
                    catch (ArgumentException e)
                    {
                        AddMessageToSelectedChannel(e.Message);
                    }
                }
                else if (action.Equals("/clear"))
                {
                    // In a private chat the channel is dropped from the client's private channel
                    // table. Otherwise the stored messages of the public channel are emptied;
                    // either way the visible list is cleared afterwards.
                    if (_doingPrivateChat)
                    {
                        _client.PrivateChannels.Remove(_currentChannelName);
                    }
                    else
                    {
                        // The private flag is always false inside this branch, so this lookup is a
                        // public one.
                        ChatChannel channelToClear;
                        if (_client.TryGetChannel(_currentChannelName, _doingPrivateChat, out channelToClear))
                        {
                            channelToClear.ClearMessages();
                        }
                    }

                    View.ClearMessages();
                }
                else if (action.Equals("/tell") || action.Equals("/t"))
                {
                    // Needs a user and at least one word of text; with fewer arguments nothing is
                    // sent and no message is shown.
                    if (arguments.Count >= 2)
                    {
                        string userToMessage = arguments.First();
                        // Rejoins the remaining words with single spaces, so "/t Bob hi there"
                        // sends "hi there" to Bob.
                        string privateMessage = string.Join(" ", arguments.Skip(1).ToArray());

                        jsonChatMessage.Text = privateMessage;
                        inputLine = JsonConvert.SerializeObject(jsonChatMessage);

                        // The recipient must be a known player who is not an NPC; otherwise a
                        // notice is posted and the method returns early.
                        Player beingMessaged = PlayerHandler.Instance.Named(userToMessage);
                        if (beingMessaged == null)
                        {
                            AddMessageToSelectedChannel(
                                string.Format("Private message was not sent: Could not find anyone with the name '{0}",
                                    userToMessage));

                            return;
                        }

                        if (beingMessaged.IsNpc)
                        {
                            AddMessageToSelectedChannel(
                                "Private message was not sent: Cannot send a private message to a NPC player");

                            return;
                        }

                        // If a private tab with this user already exists, it is brought to the
                        // front before sending; a new tab is created by OnPrivateMessage instead.
                        string privateChannelName = _client.GetPrivateChannelNameByUser(userToMessage);
                        if (_channelItems.ContainsKey(privateChannelName))
                        {
                            ShowChannel(privateChannelName);
                        }

                        // Each sent message goes two ways, to the chat service and as a
                        // CHAT_MESSAGE operation to the game server, carrying the same serialized
                        // JSON.
                        _client.SendPrivateMessage(userToMessage, inputLine);
                        NetworkRelay.SendOperation(OperationCode.CHAT_MESSAGE,
                            new ParameterPair(ParameterCode.AdminMessage,
                                new ChatMessage(PlayerMessageType.PRIVATE, inputLine, userToMessage, Player.Me.Id)));
                    }
                }
                else if (action.Equals("/PurchasePlatOffer"))
                {
                    // A non-numeric offer number is ignored without feedback.
                    if (arguments.Any())
                    {
                        string offerNumber = arguments.First();

                        int numForOffer;

                        if (int.TryParse(offerNumber, out numForOffer))
                        {
                            WebCoreService.Instance.CreateOfferTransaction(numForOffer);
                        }
                    }
                }
                else if (action.Equals("/SpawnStations"))
                {
                    // Requires exactly one integer argument; anything else is ignored.
                    if (arguments.Count == 1)
                    {
                        string numberToSpawn = arguments.First();

                        int amountToSpawn;

                        if (int.TryParse(numberToSpawn, out amountToSpawn))
                        {
                            NetworkRelay.SendOperation(OperationCode.SpawnRandomStations, 
                                new ParameterPair(ParameterCode.Amount, amountToSpawn));
                        }
                    }
                }
                else if (action.Equals("/GiveMePacks", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Same argument rule as /SpawnStations, but sends a different operation.
                    if (arguments.Count == 1)
                    {
                        string numberToSpawn = arguments.First();

                        int amountToSpawn;

                        if (int.TryParse(numberToSpawn, out amountToSpawn))
                        {
                            NetworkRelay.SendOperation(OperationCode.AdminGivePackDebug,
                                new ParameterPair(ParameterCode.Amount, amountToSpawn));
                        }
                    }
                }

                else if (action.Equals("/AssumeResources"))
                {
                    // Simulates a resource update send back from server, bypassing server validation. Used only for UI testing animations.
                    if (arguments.Count == 3)
                    {
                        // Three numbers are parsed with double.Parse, which throws on bad input,
                        // and acts on the station of the selected cell.
                        double pl = double.Parse(arguments[0]);
                        double pd = double.Parse(arguments[1]);
                        double ph = double.Parse(arguments[2]);

                        Station station = CellSelector.SelectedCell.Station;

                        if (station != null)
                        {
                            StationHandler.Instance.OnStationResourcesUpdated(
                                new StationResourcesUpdatedResponse(station,
                                    new DynamicResource(0.00, pl, pd, ph))); 
                        }
                    }
                }

                else if (action.Equals("/ExchangeResources"))
                {
                    if (arguments.Count >= 3)
                    {
                        // The resource types are given by enum name, for example two ResourceType
                        // member names, then cast to byte for the operation. Enum.Parse throws on
                        // an unknown name.
                        byte convertFrom = (byte)(ResourceType)Enum.Parse(typeof(ResourceType), arguments[0]);
                        byte convertTo = (byte)(ResourceType)Enum.Parse(typeof(ResourceType), arguments[1]);
                        double amount = double.Parse(arguments[2]);
                        // The optional fourth argument supplies a card id; without it, -1 is sent.
                        int idForSwap = -1;
                        if (arguments.Count == 4)
                        {
                            idForSwap = int.Parse(arguments[3]);
                        }

                        Station station = CellSelector.SelectedCell.Station;

                        if (station != null)
                        {
                            NetworkRelay.SendOperation(OperationCode.ExchangeStationMaterials,
                                new ParameterPair(ParameterCode.StationId, station.Id),
                                new ParameterPair(ParameterCode.FromType, convertFrom),
                                new ParameterPair(ParameterCode.ToType, convertTo),
                                new ParameterPair(ParameterCode.ExchangeAmount, amount),
                                new ParameterPair(ParameterCode.CardId, idForSwap)); 
                        }
                    }
                }

                else if (action.Equals("/SetResources"))
                {
                    // Same parsing as /AssumeResources, but the values are sent to the server as
                    // an operation instead of being applied locally.
                    if (arguments.Count == 3)
                    {
                        double pl = double.Parse(arguments[0]);
                        double pd = double.Parse(arguments[1]);
                        double ph = double.Parse(arguments[2]);

                        Station station = CellSelector.SelectedCell.Station;

                        if (station != null)
                        {
                            NetworkRelay.SendOperation(OperationCode.SetResourcesDebug,
                                new ParameterPair(ParameterCode.StationId, station.Id),
                                new ParameterPair(ParameterCode.Resource, new DynamicResource(0.00, pl, pd, ph)));
                        }
                    }
                }
                else if (action.Equals("/EnableDebugMode"))
                {
                    if (arguments.Count > 0)
                    {
                        // Any integer above zero enables the mode: "/EnableDebugMode 1" turns it
                        // on and "/EnableDebugMode 0" turns it off.
                        var isEnabled = int.Parse(arguments[0]) > 0;
                        DebugDetails.Toggle(isEnabled);
                    }
                }
                else if (action.Equals("/CraftCard"))
                {
                    // Reads the first argument without checking the count, so int.Parse decides
                    // whether the operation is sent.
                    var cardDefinitionId = int.Parse(arguments[0]);
                    NetworkRelay.SendOperation(OperationCode.CraftCardDebug,
                        new ParameterPair(ParameterCode.CardId, cardDefinitionId));
                }
                else if (action.Equals("/TestFailure"))
                {
                    NetworkRelay.SendOperation(OperationCode.TestFailure);
                }
                else if (action.Equals("/TestNotProcessed"))
                {
                    NetworkRelay.SendOperation(OperationCode.TestApiNotProcessed);
                }
                else if (action.ToLower().Equals("/debug"))
                {
                    // Rebuilds the arguments with a trailing space after each: "/debug a b" sends
                    // "a b ". The raw input line is then echoed into the current channel.
                    StringBuilder builder = new StringBuilder();

                    foreach (string argument in arguments)
                    {
                        builder.Append(argument + " ");
                    }

                    string message = builder.ToString();

                    NetworkRelay.SendOperation(OperationCode.ADMIN_ACTION,
                        new ParameterPair(ParameterCode.Message, message));

                    AddMessageToSelectedChannel(Extras.Ternary(inputLine));
                }
                else if (AdminHandler.IsAdmin)
                {
                    // Reached only when no earlier command matched, and only for admins;
                    // non-admins get no feedback for these commands.
                    if (action.ToLower().Equals("/admin"))
                    {
                        StringBuilder builder = new StringBuilder();

                        foreach (string argument in arguments)
                        {
                            builder.Append(argument + " ");
                        }

                        string message = builder.ToString();

                        NetworkRelay.SendOperation(OperationCode.AdminActionInput,
                            new ParameterPair(ParameterCode.Message, message));

                        AddMessageToSelectedChannel(Extras.Ternary(inputLine));
                    }
                    else if (action.Equals("/alliance") || action.Equals("/a"))
                    {
                        if (arguments.Any())
                        {
                            string allianceName = arguments.First();

                            // Subscribes to any alliance's channel by name; a name containing
                            // spaces cannot match, because only the first argument is used.
                            Alliance alliance = AllianceManager.WithName(allianceName);

                            if (alliance != null)
                            {
                                if (!_channelItems.ContainsKey(alliance.Name))
                                {
                                    _client.Subscribe(new[] {alliance.Name});
                                }
                            }
                        }
                    }
                    else if (action.Equals("/announcement"))
                    {
                        if (arguments.Any())
                        {
                            // Unlike /debug, the words are joined with single spaces and no
                            // trailing space is added.
                            string announcement = string.Join(" ", arguments.ToArray());

                            NetworkRelay.SendOperation(
                                OperationCode.SendAdminAnnouncement,
                                new ParameterPair(ParameterCode.AdminMessage, announcement));
                        }
                    }
                    else if (action.Equals("/UpdateJsonFiles"))
                    {
                        NetworkRelay.SendOperation(OperationCode.UpdateJsonFiles);
                    }
                }
            }
            else
            {
                // Plain text is wrapped in JSON together with the send time; AddChannelMessages
                // later recognizes it by its braces and deserializes it.
                jsonChatMessage.Text = inputLine;
                inputLine = JsonConvert.SerializeObject(jsonChatMessage);

                if (_doingPrivateChat)
                {
                    // Private channel names are split on colons, and the text after the first
                    // colon is taken as the recipient. For a channel named "me:Bob", the target is
                    // "Bob".
                    string targetUser = _currentChannelName.Split(':')[1];
                    _client.SendPrivateMessage(targetUser, inputLine);
                    NetworkRelay.SendOperation(OperationCode.CHAT_MESSAGE,
                        new ParameterPair(ParameterCode.AdminMessage,
                            new ChatMessage(PlayerMessageType.PRIVATE, inputLine, targetUser, Player.Me.Id)));
                }
                else
                {
                    // Publishing is allowed by default. Only a non-admin speaking in their own
                    // alliance's channel is checked for the CanSpeakInGroupChat permission.
                    bool canSendInChat = true;

                    Alliance alliance = Player.Me.Alliance();

                    if (!Player.Me.IsAdmin && alliance != null && alliance.Name.Equals(_currentChannelName))
                    {
                        canSendInChat = alliance.HasPlayerPermission(Player.Me,
                            AllianceMemberPermission.CanSpeakInGroupChat);

                        if (!canSendInChat)
                        {
                            AddMessageToSelectedChannel("You do not have permission to use the Alliance chat.");
                        }
                    }

                    if (canSendInChat)
                    {
                        // Like private messages, group messages are sent to the chat service and
                        // also reported to the server as a CHAT_MESSAGE operation.
                        _client.PublishMessage(_currentChannelName, inputLine);
                        NetworkRelay.SendOperation(OperationCode.CHAT_MESSAGE,
                            new ParameterPair(ParameterCode.AdminMessage,
                                new ChatMessage(PlayerMessageType.GROUP, inputLine, _currentChannelName,
                                    Player.Me.Id)));
                    } 
                }
            }

            // Deselection happens a frame later, through a coroutine.
            DeselectInputField();
        }

        /// <summary>
        /// Switches the visible channel. The message list is rebuilt from the client's stored
        /// senders and messages, the matching tab is highlighted, and the current-channel state is
        /// updated. Unknown channels are only logged, and the current selection stays unchanged.
        /// </summary>
        public void ShowChannel(string channelName)
        {
            if (string.IsNullOrEmpty(channelName))
            {
                return;
            }

            ChatChannel channel;
            // Uses the lookup without a private flag, so both public and private channels can be
            // shown.
            bool result = _client.TryGetChannel(channelName, out channel);
            if (!result)
            {
                Debug.Log("ShowChannel failed to find channel: " + channelName);
                return;
            }

            // Clears the list and then replays the full history, so locally added notices reappear
            // when their channel is shown again.
            View.ClearMessages();
            AddChannelMessages(channel.Senders, channel.Messages);

            foreach (KeyValuePair<string, ChatChannelItem> pair in _channelItems)
            {
                pair.Value.SetAsActiveChannel(pair.Key == channelName);
            }

            _doingPrivateChat = channel.IsPrivate;
            _currentChannelName = channelName;
            View.CurrentChannelName.text = channelName;

            // The input field is hidden on the Log channel unless the user is an admin; every
            // other channel shows it.
            View.ChatInputField.gameObject.SetActive(!_currentChannelName.Equals(_notificationChannelName) ||
                                                     AdminHandler.IsAdmin);
        }

        /// <summary>
        /// Creates a tab for a channel and skips names that already have one; OnConnected and
        /// OnPrivateMessage both use it.
        /// </summary>
        private void AddChannel(string channelName)
        {
            if (_channelItems.ContainsKey(channelName))
            {
                Debug.Log("Skipping creation for an existing channel item.");
                return;
            }

            ChatChannelItem channelItem = View.CreateChannelItem();

            channelItem.Setup(channelName);
            _channelItems.Add(channelName, channelItem);
        }

        /// <summary>
        /// Only asks the client to unsubscribe; the tab is removed once the OnUnsubscribed callback
        /// arrives.
        /// </summary>
        public void LeaveChannel(string channelName)
        {
            if (!_channelItems.ContainsKey(channelName))
            {
                Debug.Log("Cannot leave channel " + channelName);
                return;
            }

            _client.Unsubscribe(new[] {channelName});
        }

        /// <summary>
        /// Pairs senders and messages by index, stopping at the shorter list. A message that starts
        /// with "{" and ends with "}" is deserialized as a JsonChatMessage; any other message is
        /// shown as plain text. Local notices pass a null sender.
        /// </summary>
        private void AddChannelMessages(List<string> senders, List<object> messages)
        {
            for (int i = 0; i < senders.Count && i < messages.Count; i++)
            {
                string sender = senders[i];
                string message = messages[i].ToString();

                ChatMessageItem item = View.CreateChatMessageItem();

                // Text typed by a user is always wrapped in JSON when sent, so raw strings here
                // are usually local notices or help text.
                if (message.StartsWith("{") && message.EndsWith("}"))
                {
                    JsonChatMessage jsonMessage = JsonConvert.DeserializeObject<JsonChatMessage>(message);

                    item.Initialize(sender, jsonMessage);
                }
                else
                {
                    item.Initialize(sender, message);
                }
            }
        }

        /// <summary>
        /// Does nothing while no channel has been shown, because AddMessageToChannel rejects a null
        /// channel name with a warning.
        /// </summary>
        public void AddMessageToSelectedChannel(string message)
        {
            AddMessageToChannel(_currentChannelName, message);
        }

        /// <summary>
        /// Writes to the local Log channel created in OnConnected.
        /// </summary>
        public void AddMessageToLog(string message)
        {
            AddMessageToChannel(_notificationChannelName, message);
        }

        /// <summary>
        /// Stores a notice in the client's local copy of a channel with a null sender, without
        /// publishing it. It is drawn at once only if that channel is on screen; otherwise it
        /// appears when ShowChannel replays the history.
        /// </summary>
        public void AddMessageToChannel(string channelName, string message)
        {
            if (_client == null)
                return;

            if (channelName == null || message == null)
            {
                Debug.LogWarning(string.Format("Tried to add message to channel: {0} => '{1}'", channelName, message));
                return;
            }

            ChatChannel channel;
            bool result = _client.TryGetChannel(channelName, out channel);
            if (!result)
            {
                Debug.Log("AddMessageToLog failed to find channel: " + channelName);
                return;
            }

            // The message is added to the stored history first, so it survives switching channels
            // and coming back.
            if (channel != null)
            {
                channel.Add(null, message);

                if (channelName.Equals(_currentChannelName))
                {
                    AddChannelMessages(new List<string> {null}, new List<object> {message});
                }
            }
        }

        private void PostHelpToCurrentChannel()
        {
            AddMessageToSelectedChannel(_helpText);
        }

        #region IChatClientListener

        /// <summary>
        /// Routes the client's debug output to the matching Unity log level; anything that is
        /// neither an error nor a warning is logged as plain info.
        /// </summary>
        public void DebugReturn(DebugLevel level, string message)
        {
            if (level == DebugLevel.ERROR)
            {
                Debug.LogError(message);
            }
            else if (level == DebugLevel.WARNING)
            {
                Debug.LogWarning(message);
            }
            else
            {
                Debug.Log(message);
            }
        }

        public void OnDisconnected()
        {
        }

        /// <summary>
        /// Runs once the connection is up. It creates the local Log tab, subscribes to the default
        /// channels plus the player's alliance channel with history, and then announces the player
        /// as online.
        /// </summary>
        public void OnConnected()
        {
            // Adding the channel straight to the public channel table makes it usable by
            // TryGetChannel without any server subscription.
            _client.PublicChannels.Add(_notificationChannelName, new ChatChannel(_notificationChannelName));
            AddChannel(_notificationChannelName);

            if (DefaultChannelsToJoinOnConnect != null && DefaultChannelsToJoinOnConnect.Length > 0)
            {
                string[] channelsToSubscribe = DefaultChannelsToJoinOnConnect;

                if (Player.Me.Alliance() != null)
                {
                    string allianceName = Player.Me.Alliance().Name;
                    // The alliance channel is added only when defaults exist, because the whole
                    // subscribe step is skipped otherwise.
                    channelsToSubscribe = channelsToSubscribe.Concat(new[] {allianceName}).ToArray();
                }

                _client.Subscribe(channelsToSubscribe, HistoryLengthToFetch);
            }

            _client.SetOnlineStatus(ChatUserStatus.Online); // You can set your online state (without a mesage).
        }

        public void OnChatStateChange(ChatState state)
        {
        }

        /// <summary>
        /// Messages for the visible channel are drawn at once. For other channels the tab is only
        /// marked unread; their text stays in the client's channel store until ShowChannel replays
        /// it.
        /// </summary>
        public void OnGetMessages(string channelName, string[] senders, object[] messages)
        {
            bool isActiveChannel = channelName.Equals(_currentChannelName);
            if (isActiveChannel)
            {
                AddChannelMessages(senders.ToList(), messages.ToList());
            }
            else if (_channelItems.ContainsKey(channelName))
            {
                ChatChannelItem channelItem = _channelItems[channelName];
                channelItem.SetAsUnread();
            }
        }

        /// <summary>
        /// A first private message from someone creates their tab. The message is then drawn or
        /// flagged unread, following the same rule as OnGetMessages.
        /// </summary>
        public void OnPrivateMessage(string sender, object message, string channelName)
        {
            AddChannel(channelName);

            // Byte-array payloads are only logged by length; they are still passed on for display
            // below.
            byte[] dummy = message as byte[];
            if (dummy != null)
            {
                Debug.Log("Message with byte[].Length: " + dummy.Length);
            }

            if (_currentChannelName.Equals(channelName))
            {
                AddChannelMessages(new List<string> {sender}, new List<object> {message});
            }
            else if (_channelItems.ContainsKey(channelName))
            {
                ChatChannelItem channelItem = _channelItems[channelName];
                channelItem.SetAsUnread();
            }
        }

        /// <summary>
        /// Creates tabs for any new channels, switches to the first channel of the batch and posts
        /// the welcome line there, then posts the alliance message of the day. This runs after
        /// every subscription, including the ones made later by alliance events or /alliance.
        /// </summary>
        public void OnSubscribed(string[] channels, bool[] results)
        {
            foreach (string channelName in channels)
            {
                if (_channelItems.ContainsKey(channelName))
                    continue;

                ChatChannelItem newChannelItem = View.CreateChannelItem();

                newChannelItem.Setup(channelName);
                _channelItems.Add(channelName, newChannelItem);
            }

            Debug.Log("OnSubscribed: " + string.Join(", ", channels));

            // Only the first channel of the batch becomes active, so OnConnected's list order
            // decides the starting tab.
            if (channels.Length > 0)
            {
                string channelToShow = channels[0];
                if (_channelItems.ContainsKey(channelToShow))
                {
                    ShowChannel(channelToShow);

                    AddMessageToSelectedChannel(_welcomeMessage); 
                }
            }

            // AddMessageToChannel finds the alliance channel only if it has been subscribed, so
            // the message of the day is dropped otherwise.
            Alliance playersAlliance = Player.Me.Alliance();

            if (playersAlliance != null)
            {
                AddMessageToChannel(playersAlliance.Name, "[Message of the Day]: " + playersAlliance.MessageOfTheDay);
            }
        }

        /// <summary>
        /// Removes and destroys the tab of each left channel, then shows whichever channel the
        /// dictionary enumerates first.
        /// </summary>
        public void OnUnsubscribed(string[] channels)
        {
            foreach (string channelName in channels)
            {
                if (_channelItems.ContainsKey(channelName))
                {
                    ChatChannelItem item = _channelItems[channelName];
                    Destroy(item.gameObject);
                    _channelItems.Remove(channelName);
                }
            }

            if (_channelItems.Count > 0)
            {
                ShowChannel(_channelItems.Values.First().ChannelNameId);
            }
        }

        /// <summary>
        /// Status changes are only written to the log, as a warning, and nothing is shown in the
        /// UI.
        /// </summary>
        public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
        {
            Debug.LogWarning(string.Format("status: {0} is {1}. Msg:{2}", user, status, message));
        }

        #endregion

        /// <summary>
        /// Focuses the input field and moves the caret to the end one frame later.
        /// </summary>
        public void SelectInputField()
        {
            View.ChatInputField.ActivateInputField();
            StartCoroutine(MoveTextEnd_NextFrame());
        }

        /// <summary>
        /// Waits one frame because the caret move is done after activation rather than in the same
        /// frame.
        /// </summary>
        private IEnumerator MoveTextEnd_NextFrame()
        {
            yield return 0; // Skip the first frame in which this is called.
            View.ChatInputField.MoveTextEnd(false); // Do this during the next frame.
        }

        /// <summary>
        /// Deactivates the field one frame later and clears the EventSystem selection, so key
        /// presses stop going to the chat.
        /// </summary>
        public void DeselectInputField()
        {
            StartCoroutine(DeselectInputField_NextFrame());
        }

        private IEnumerator DeselectInputField_NextFrame()
        {
            yield return 0; // Skip the first frame in which this is called.
            View.ChatInputField.DeactivateInputField(); // Do this during the next frame.
            EventSystem.current.SetSelectedGameObject(null, new BaseEventData(EventSystem.current));
        }

        /// <summary>
        /// Prefills "/tell Name " with a trailing space and focuses the field, ready for the
        /// message text.
        /// </summary>
        public void ForceTellToPlayerInput(string playerName)
        {
            ForceInputFieldValue("/tell " + playerName + " ", true);
        }

        /// <summary>
        /// Adds a value separated by spaces: with the text "hi" and the value "[1,2]", the field
        /// becomes "hi [1,2] ".
        /// </summary>
        public void AppendToInputField(string value, bool select = false)
        {
            if (View.ChatInputField.text.Length > 0)
            {
                View.ChatInputField.text += " ";
            }

            View.ChatInputField.text += value + " ";

            if (select)
            {
                SelectInputField();
            }
        }

        /// <summary>
        /// Replaces the whole input text, unlike AppendToInputField, and can also focus the field.
        /// </summary>
        public void ForceInputFieldValue(string value, bool select = false)
        {
            View.ChatInputField.text = value;

            if (select)
            {
                SelectInputField();
            }
        }

        /// <summary>
        /// Pumps the chat client every frame; connection progress and all listener callbacks above
        /// are delivered from inside this call.
        /// </summary>
        public void Update()
        {
            if (_client != null)
            {
                _client.Service();
            }
        }
    }
}
