/// <summary>
/// Turns game actions into outgoing network messages that all go through one shared connection.
/// Setup stores a GameConnector in a static field. Each Send method reads that field and returns
/// early when it is null or its Connected() check is false. Otherwise the method asks the matching
/// ApiTranslator builder for a byte array and passes it to the connector's Send. Setup must run
/// before any Send call has an effect, and until then, or while the connection is down, calls are
/// dropped with no signal to the caller.
/// </summary>
public class NetworkHelper
{
	/// <summary>
	/// Static, so one connection serves every caller in the process. It stays null until Setup
	/// runs, and while it is null every Send method returns at its guard.
	/// </summary>
	private static GameConnector _Connector;

	/// <summary>
	/// Stores the connector that all later Send calls read. A second call replaces the first
	/// connector for every later send. Passing null makes each Send a no-op again, because each one
	/// tests for null first.
	/// </summary>
	public static void Setup(GameConnector connector)
	{
		_Connector = connector;
	}

	/// <summary>
	/// Builds a message from the version number alone and sends it. Like every method below, it
	/// checks the connector before calling ApiTranslator, so no bytes are built while the
	/// connection is missing or down.
	/// </summary>
	public static void SendNewUser(uint version)
	{
		// The null test must stay on the left. Because || short-circuits, Connected() is called
		// only on a non-null connector. Swapping the operands would throw a NullReferenceException
		// whenever Setup has not run.
		if (_Connector == null || !_Connector.Connected())
		{
			// Returns without queuing, retrying or reporting anything, so the call is lost. For
			// example, SendNewUser(3) issued before Setup builds nothing and leaves nothing to
			// resend later.
			return;
		}
		// ApiTranslator decides the wire format. This class only forwards the arguments in the
		// order it receives them.
		byte[] data = ApiTranslator.CreateNewUser(version);
		// The array is created fresh for each call and is not kept by this class after it is
		// handed over.
		_Connector.Send(data);
	}

	/// <summary>
	/// Forwards nine values, including the numeric user_id and the password, to CreateLoginGuest
	/// unchanged. force_mute and sync_data are uints passed as given with no range check, so any
	/// value the caller picks reaches the builder.
	/// </summary>
	public static void SendLoginGuest(uint version, uint platform, uint user_id, string password, string client, string instance_id, uint force_mute, uint sync_data, string campaign)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginGuest(version, platform, user_id, password, client, instance_id, force_mute, sync_data, campaign);
		_Connector.Send(data);
	}

	/// <summary>
	/// Same shape as the guest login, but an id string and an access_token string replace the
	/// numeric user_id and password. Null or empty strings are not checked here.
	/// </summary>
	public static void SendLoginFacebook(uint version, uint platform, string fb_id, string access_token, string client, string instance_id, uint force_mute, uint sync_data, string campaign)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginFacebook(version, platform, fb_id, access_token, client, instance_id, force_mute, sync_data, campaign);
		_Connector.Send(data);
	}

	/// <summary>
	/// Mirrors the previous login parameter for parameter and differs only in the builder it calls.
	/// A change to the shared trailing fields (client, instance_id, force_mute, sync_data,
	/// campaign) has to be repeated in each login variant.
	/// </summary>
	public static void SendLoginLINE(uint version, uint platform, string line_id, string access_token, string client, string instance_id, uint force_mute, uint sync_data, string campaign)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginLINE(version, platform, line_id, access_token, client, instance_id, force_mute, sync_data, campaign);
		_Connector.Send(data);
	}

	/// <summary>
	/// Takes a single token instead of an id and token pair. The remaining trailing fields match
	/// the other login methods in name and position.
	/// </summary>
	public static void SendLoginAppleID(uint version, uint platform, string token, string client, string instance_id, uint force_mute, uint sync_data, string campaign)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginAppleID(version, platform, token, client, instance_id, force_mute, sync_data, campaign);
		_Connector.Send(data);
	}

	/// <summary>
	/// Sends an email and a token rather than an id. The email string is forwarded without any
	/// format check.
	/// </summary>
	public static void SendLoginGameIndyID(uint version, uint platform, string email, string token, string client, string instance_id, uint force_mute, uint sync_data, string campaign)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginGameIndyID(version, platform, email, token, client, instance_id, force_mute, sync_data, campaign);
		_Connector.Send(data);
	}

	/// <summary>
	/// Counterpart of the previous email login that uses access_token and adds app_id as its last
	/// argument. Both stay callable, and the method the caller picks decides which builder formats
	/// the message.
	/// </summary>
	public static void SendLoginGameIndyIDNew(uint version, uint platform, string email, string access_token, string client, string instance_id, uint force_mute, uint sync_data, string campaign, string app_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginGameIndyIDNew(version, platform, email, access_token, client, instance_id, force_mute, sync_data, campaign, app_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// Takes an id and a token alongside the shared trailing fields. Only the builder it calls
	/// differs from the other id-and-token logins.
	/// </summary>
	public static void SendLoginGoogle(uint version, uint platform, string google_id, string token, string client, string instance_id, uint force_mute, uint sync_data, string campaign)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginGoogle(version, platform, google_id, token, client, instance_id, force_mute, sync_data, campaign);
		_Connector.Send(data);
	}

	/// <summary>
	/// Like SendNewUser, but also carries instance_id, which is forwarded as given, including null.
	/// </summary>
	public static void SendNewUserWithInstanceId(uint version, string instance_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateNewUserWithInstanceId(version, instance_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// Logs in with a token only, followed by the same trailing fields as the provider logins, and
	/// is built by CreateLoginToken.
	/// </summary>
	public static void SendLoginToken(uint version, uint platform, string token, string client, string instance_id, uint force_mute, uint sync_data, string campaign)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginToken(version, platform, token, client, instance_id, force_mute, sync_data, campaign);
		_Connector.Send(data);
	}

	/// <summary>
	/// The SendNew login family takes a shorter argument list: version, credentials and client,
	/// with no platform, instance_id, force_mute, sync_data or campaign. Nothing here converts
	/// between this family and the longer one.
	/// </summary>
	public static void SendNewLoginGuest(uint version, uint user_id, string password, string client)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateNewLoginGuest(version, user_id, password, client);
		_Connector.Send(data);
	}

	/// <summary>
	/// Shorter-form login with an id string and an access token plus client.
	/// </summary>
	public static void SendNewLoginFacebook(uint version, string fb_id, string access_token, string client)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateNewLoginFacebook(version, fb_id, access_token, client);
		_Connector.Send(data);
	}

	public static void SendNewLoginLINE(uint version, string line_id, string access_token, string client)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateNewLoginLINE(version, line_id, access_token, client);
		_Connector.Send(data);
	}

	/// <summary>
	/// Unlike the other shorter-form logins, this one has no separate id and instead ends with
	/// campaign. The order is version, token, client, campaign.
	/// </summary>
	public static void SendNewLoginAppleID(uint version, string token, string client, string campaign)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateNewLoginAppleID(version, token, client, campaign);
		_Connector.Send(data);
	}

	/// <summary>
	/// Shorter-form email login that, unlike its siblings, also carries app_id.
	/// </summary>
	public static void SendNewLoginGameIndyID(uint version, string email, string token, string client, string app_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateNewLoginGameIndyID(version, email, token, client, app_id);
		_Connector.Send(data);
	}

	public static void SendNewLoginGoogle(uint version, string google_id, string token, string client)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateNewLoginGoogle(version, google_id, token, client);
		_Connector.Send(data);
	}

	/// <summary>
	/// Logs in with an AccessToken object instead of separate strings. This class passes the object
	/// to the builder and does not read any of its fields.
	/// </summary>
	public static void SendLoginWithToken(uint version, AccessToken token)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginWithToken(version, token);
		_Connector.Send(data);
	}

	/// <summary>
	/// The Bind methods take no version argument, only the credentials to attach. Like every other
	/// message, they are sent only when the shared connector is present and reports it is
	/// connected.
	/// </summary>
	public static void SendBindFacebook(string fb_id, string access_token)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateBindFacebook(fb_id, access_token);
		_Connector.Send(data);
	}

	public static void SendBindLINE(string line_id, string access_token)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateBindLINE(line_id, access_token);
		_Connector.Send(data);
	}

	/// <summary>
	/// Binds with a single token and no separate id string.
	/// </summary>
	public static void SendBindAppleID(string token)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateBindAppleID(token);
		_Connector.Send(data);
	}

	/// <summary>
	/// Binds by email alone, with no token. The next method is the variant that adds access_token
	/// and app_id.
	/// </summary>
	public static void SendBindGameIndyID(string email)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateBindGameIndyID(email);
		_Connector.Send(data);
	}

	public static void SendBindGameIndyIDNew(string email, string access_token, string app_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateBindGameIndyIDNew(email, access_token, app_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// Adds wait_enter_packet, a uint passed straight through with no check, to the plain token
	/// login. The V3 form further down also adds app_version and instance_id.
	/// </summary>
	public static void SendLoginWithTokenV2(uint version, AccessToken token, uint wait_enter_packet)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginWithTokenV2(version, token, wait_enter_packet);
		_Connector.Send(data);
	}

	public static void SendBindGoogle(string google_id, string id_token)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateBindGoogle(google_id, id_token);
		_Connector.Send(data);
	}

	/// <summary>
	/// The longest token login: version, token, wait_enter_packet, app_version and instance_id.
	/// Arguments are positional, so this order has to match the CreateLoginWithTokenV3 parameter
	/// list.
	/// </summary>
	public static void SendLoginWithTokenV3(uint version, AccessToken token, uint wait_enter_packet, string app_version, string instance_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateLoginWithTokenV3(version, token, wait_enter_packet, app_version, instance_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// Ping and Pong take no arguments, so the builder alone supplies their content. Both still go
	/// through the connection guard, so a ping is skipped rather than sent while Connected()
	/// returns false.
	/// </summary>
	public static void SendPing()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreatePing();
		_Connector.Send(data);
	}

	/// <summary>
	/// Sent only when a caller invokes it. Nothing in this class reacts to incoming data or answers
	/// a ping by itself.
	/// </summary>
	public static void SendPong()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreatePong();
		_Connector.Send(data);
	}

	/// <summary>
	/// activity_name is forwarded as a raw string with no lookup or check.
	/// </summary>
	public static void SendRecordStoryActivity(string activity_name)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRecordStoryActivity(activity_name);
		_Connector.Send(data);
	}

	/// <summary>
	/// Forwards the name string unmodified. Any length or character check would have to happen
	/// before this call or inside the builder.
	/// </summary>
	public static void SendCreateName(string name)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateCreateName(name);
		_Connector.Send(data);
	}

	/// <summary>
	/// Passes the UserSetting object to the builder. SendSettingNew below does the same with a
	/// UserSettingNew through a separate builder, so the two are distinct messages.
	/// </summary>
	public static void SendSetting(UserSetting setting)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateSetting(setting);
		_Connector.Send(data);
	}

	public static void SendEnterHome()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateEnterHome();
		_Connector.Send(data);
	}

	/// <summary>
	/// Pairs a numeric scene with a free-form scene_params string, which is forwarded without
	/// parsing.
	/// </summary>
	public static void SendGotoSceneWithParams(uint scene, string scene_params)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateGotoSceneWithParams(scene, scene_params);
		_Connector.Send(data);
	}

	/// <summary>
	/// The scene acknowledgement methods take no arguments and differ only in which builder they
	/// call. The caller decides when each is sent.
	/// </summary>
	public static void SendSceneCreateNameAck()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateSceneCreateNameAck();
		_Connector.Send(data);
	}

	public static void SendSceneHomeAck()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateSceneHomeAck();
		_Connector.Send(data);
	}

	public static void SendSceneNovelAck()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateSceneNovelAck();
		_Connector.Send(data);
	}

	public static void SendSceneChatAck()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateSceneChatAck();
		_Connector.Send(data);
	}

	public static void SendSettingNew(UserSettingNew setting)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateSettingNew(setting);
		_Connector.Send(data);
	}

	/// <summary>
	/// Sends a code through CreateCreateReferralCode. SendVerifyReferralCode later uses a different
	/// builder, so the same string produces two distinct messages depending on which method is
	/// called.
	/// </summary>
	public static void SendCreateReferralCode(string referral_code)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateCreateReferralCode(referral_code);
		_Connector.Send(data);
	}

	/// <summary>
	/// Forwards the ab_test_datas array exactly as the caller passed it. An empty or null array is
	/// not rejected here.
	/// </summary>
	public static void SendUserEnterGameNew(string[] ab_test_datas)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUserEnterGameNew(ab_test_datas);
		_Connector.Send(data);
	}

    public static void SendRequestReceivedRewardBatch()
    {
        if (_Connector == null || !_Connector.Connected())
        {
            return;
        }
        byte[] data = ApiTranslator.CreateRequestReceivedRewardBatch();
        _Connector.Send(data);
    }

	/// <summary>
	/// Hands the whole PacketShopNotification array to the builder, so it goes out as one send
	/// rather than one send per element.
	/// </summary>
	public static void SendUpdateShopNotification(PacketShopNotification[] update_list)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateShopNotification(update_list);
		_Connector.Send(data);
	}

	/// <summary>
	/// The checkpoint methods each send one message keyed by story_id. This class records nothing
	/// it has sent, so any ordering among the prepare, save, unlock and replace calls is left to
	/// the caller.
	/// </summary>
	public static void SendCheckSaveCheckpoint(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateCheckSaveCheckpoint(story_id);
		_Connector.Send(data);
	}

	public static void SendUnlockCheckpointSlot()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUnlockCheckpointSlot();
		_Connector.Send(data);
	}

	/// <summary>
	/// story_id and label together name the checkpoint. Neither is validated before sending.
	/// </summary>
	public static void SendDeleteCheckpoint(uint story_id, string label)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateDeleteCheckpoint(story_id, label);
		_Connector.Send(data);
	}

	public static void SendPrepareSaveCheckpoint(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreatePrepareSaveCheckpoint(story_id);
		_Connector.Send(data);
	}

	public static void SendSaveCheckpoint(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateSaveCheckpoint(story_id);
		_Connector.Send(data);
	}

	public static void SendUnlockAndSaveCheckpoint(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUnlockAndSaveCheckpoint(story_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// Carries the current story_id plus the story_id and label of the checkpoint to replace.
	/// Nothing here requires the two ids to differ.
	/// </summary>
	public static void SendReplaceCheckpoint(uint story_id, uint replace_story_id, string replace_label)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateReplaceCheckpoint(story_id, replace_story_id, replace_label);
		_Connector.Send(data);
	}

	/// <summary>
	/// The day number is forwarded as a uint with no bounds check.
	/// </summary>
	public static void SendMainStory(uint day)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateMainStory(day);
		_Connector.Send(data);
	}

	public static void SendUnlockRoom(string label)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUnlockRoom(label);
		_Connector.Send(data);
	}

	/// <summary>
	/// index and cost_index are both positional uints. Swapping them at a call site still compiles
	/// and sends the values in the wrong places.
	/// </summary>
	public static void SendResetStoryPart(uint index, uint cost_index)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateResetStoryPart(index, cost_index);
		_Connector.Send(data);
	}

	/// <summary>
	/// currency is a uint chosen by the caller and is not interpreted here.
	/// </summary>
	public static void SendUndoRoom(string label, uint currency)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUndoRoom(label, currency);
		_Connector.Send(data);
	}

	public static void SendGallery(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateGallery(story_id);
		_Connector.Send(data);
	}

	public static void SendGalleryData(uint story_id, string label)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateGalleryData(story_id, label);
		_Connector.Send(data);
	}

	/// <summary>
	/// Takes only a label. Unlike SendUndoRoom, it has no currency argument.
	/// </summary>
	public static void SendUnlockRoomWithGold(string label)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUnlockRoomWithGold(label);
		_Connector.Send(data);
	}

	/// <summary>
	/// Takes no cursor or offset. This class stores no paging position between calls, so repeated
	/// calls pass the builder nothing that differs.
	/// </summary>
	public static void SendRequestStoryRecentReadMore()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryRecentReadMore();
		_Connector.Send(data);
	}

	public static void SendRequestStory(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStory(story_id);
		_Connector.Send(data);
	}

	public static void SendRequestRead(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestRead(story_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// category_id is a string here, while story ids elsewhere in this class are uints.
	/// </summary>
	public static void SendRequestStoryMore(string category_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryMore(category_id);
		_Connector.Send(data);
	}

	public static void SendResetStory(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateResetStory(story_id);
		_Connector.Send(data);
	}

	public static void SendRequestStoryRequireEnding(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryRequireEnding(story_id);
		_Connector.Send(data);
	}

	public static void SendRequestStoryFavoriteMore()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryFavoriteMore();
		_Connector.Send(data);
	}

	public static void SendSkipToHomePage(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateSkipToHomePage(story_id);
		_Connector.Send(data);
	}

	public static void SendRequestFreeRead(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestFreeRead(story_id);
		_Connector.Send(data);
	}

	public static void SendRequestContestStory()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestContestStory();
		_Connector.Send(data);
	}

	/// <summary>
	/// Carries story_id, label and a caller-supplied cost. The cost is forwarded unchecked.
	/// </summary>
	public static void SendRequestReadLightNovel(uint story_id, string label, uint cost)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestReadLightNovel(story_id, label, cost);
		_Connector.Send(data);
	}

	public static void SendRequestStoryEpisodes(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryEpisodes(story_id);
		_Connector.Send(data);
	}

	public static void SendRequestStoryMoreNotHome(string category_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryMoreNotHome(category_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// The WithType variants add a story_type string. The plain versions above remain separate
	/// messages built by separate builders.
	/// </summary>
	public static void SendRequestStoryMoreWithType(string category_id, string story_type)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryMoreWithType(category_id, story_type);
		_Connector.Send(data);
	}

	public static void SendRequestStoryFavoriteMoreWithType(string story_type)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryFavoriteMoreWithType(story_type);
		_Connector.Send(data);
	}

	public static void SendRequestStoryRecentReadMoreWithType(string story_type)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryRecentReadMoreWithType(story_type);
		_Connector.Send(data);
	}

	public static void SendRequestStoryFavorite()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryFavorite();
		_Connector.Send(data);
	}

	public static void SendRequestUnlockAllEpisodeCost(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestUnlockAllEpisodeCost(story_id);
		_Connector.Send(data);
	}


    /// <summary>
    /// Separate from the cost request above. Nothing here waits for a cost reply before sending the
    /// purchase, so the caller controls that sequence.
    /// </summary>
    public static void SendBuyStoryAllEpisode(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateBuyStoryAllEpisode(story_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// amount is a uint, so a negative value cannot be passed. Zero is forwarded without a check.
	/// </summary>
	public static void SendDonate(uint story_id, uint amount)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateDonate(story_id, amount);
		_Connector.Send(data);
	}

	public static void SendViewSuggestCategory(string category)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateViewSuggestCategory(category);
		_Connector.Send(data);
	}

    /// <summary>
    /// story_id, label and image_index are positional and are not validated here.
    /// </summary>
    public static void SendUnlockGalleryImage(uint story_id, string label, uint image_index)
	{
        if (_Connector == null || !_Connector.Connected())
        {
			return;
        }

        byte[] data = ApiTranslator.CreateUnlockGalleryImage(story_id, label, image_index);
        _Connector.Send(data);
	}

	public static void SendRequestReadCheckCurrency(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestReadCheckCurrency(story_id);
		_Connector.Send(data);
	}

	public static void SendRequestReadWithAds(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestReadWithAds(story_id);
		_Connector.Send(data);
	}

	public static void SendCloseTutorial()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateCloseTutorial();
		_Connector.Send(data);
	}

	public static void SendRequestStoryEndedMore()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryEndedMore();
		_Connector.Send(data);
	}

	public static void SendResetStoryToCheckpoint(uint story_id, string label)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateResetStoryToCheckpoint(story_id, label);
		_Connector.Send(data);
	}

	/// <summary>
	/// The WithLanguage variants add a language string to the matching plain request. The same
	/// story_id sent through the plain form and the language form goes through two different
	/// builders.
	/// </summary>
	public static void SendRequestStoryWithLanguage(uint story_id, string language)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryWithLanguage(story_id, language);
		_Connector.Send(data);
	}

	public static void SendRequestReadWithLanguage(uint story_id, string language)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestReadWithLanguage(story_id, language);
		_Connector.Send(data);
	}

	public static void SendRequestAdsReadWithLanguage(uint story_id, string language)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestAdsReadWithLanguage(story_id, language);
		_Connector.Send(data);
	}

	public static void SendRequestFreeReadWithLanguage(uint story_id, string language)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestFreeReadWithLanguage(story_id, language);
		_Connector.Send(data);
	}

	public static void SendRequestReadCheckCurrencyWithLanguage(uint story_id, string language)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestReadCheckCurrencyWithLanguage(story_id, language);
		_Connector.Send(data);
	}

	/// <summary>
	/// Room messages are independent sends. This class does not track whether a room was entered,
	/// so SendEndRoom or SendExitRoom can be called without a preceding SendEnterRoom.
	/// </summary>
	public static void SendEnterRoom(string label)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateEnterRoom(label);
		_Connector.Send(data);
	}

	public static void SendEndRoom()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateEndRoom();
		_Connector.Send(data);
	}

	public static void SendExitRoom()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateExitRoom();
		_Connector.Send(data);
	}

	/// <summary>
	/// The choice value is sent unchanged. A choice made while disconnected is dropped at the guard
	/// and is not replayed later.
	/// </summary>
	public static void SendChatChoice(uint choice)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateChatChoice(choice);
		_Connector.Send(data);
	}

	public static void SendNovelChoice(uint choice)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateNovelChoice(choice);
		_Connector.Send(data);
	}

	public static void SendRequestStoryId()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestStoryId();
		_Connector.Send(data);
	}

	/// <summary>
	/// Both exit variants take only a story_id and differ only in the builder they call.
	/// </summary>
	public static void SendExitRoomCheckReadNext(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateExitRoomCheckReadNext(story_id);
		_Connector.Send(data);
	}

	public static void SendExitRoomToRecommend(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateExitRoomToRecommend(story_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// Sends one item action. The bulk form below adds a quantity for the same item_id.
	/// </summary>
	public static void SendActionInvNovel(uint item_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateActionInvNovel(item_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// A quantity of zero is forwarded without a check and still produces a message.
	/// </summary>
	public static void SendActionInvNovelBulk(uint item_id, uint quantity)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateActionInvNovelBulk(item_id, quantity);
		_Connector.Send(data);
	}

	/// <summary>
	/// The Update timer methods take no arguments, so the client supplies no time value, only the
	/// request.
	/// </summary>
	public static void SendUpdateRegenTicket()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateRegenTicket();
		_Connector.Send(data);
	}

	public static void SendUpdateRegenAdsReadToken()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateRegenAdsReadToken();
		_Connector.Send(data);
	}

	public static void SendUpdateMissionTimeProgress()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateMissionTimeProgress();
		_Connector.Send(data);
	}

	/// <summary>
	/// favorite is a uint rather than a bool, so the caller decides which number stands for each
	/// state.
	/// </summary>
	public static void SendStoryFavorite(uint story_id, uint favorite)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateStoryFavorite(story_id, favorite);
		_Connector.Send(data);
	}

	/// <summary>
	/// The parameter already uses the name data, so the built bytes go into data2. Renaming the
	/// parameter back would clash with the local variable.
	/// </summary>
	public static void SendUserProfile(ProfileData data)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data2 = ApiTranslator.CreateUserProfile(data);
		_Connector.Send(data2);
	}

	public static void SendInboxRequest()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateInboxRequest();
		_Connector.Send(data);
	}

	/// <summary>
	/// Like the plain inbox request, it passes no position, and this class keeps none between
	/// calls.
	/// </summary>
	public static void SendInboxRequestMore()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateInboxRequestMore();
		_Connector.Send(data);
	}

	public static void SendDynamicLinksPromoteStory(string story_name)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateDynamicLinksPromoteStory(story_name);
		_Connector.Send(data);
	}

	/// <summary>
	/// Same kind of request as the previous method, but keyed by a numeric story_id instead of a
	/// name string.
	/// </summary>
	public static void SendDynamicLinksPromoteStoryWithId(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateDynamicLinksPromoteStoryWithId(story_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// This method and SendBuyStoryPassWithCurrency take the same two uint arguments and differ
	/// only in builder. The compiler cannot catch a call to the wrong one.
	/// </summary>
	public static void SendBuyStoryPass(uint story_id, uint id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateBuyStoryPass(story_id, id);
		_Connector.Send(data);
	}

	public static void SendUpdateStoryPassCooldown(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateStoryPassCooldown(story_id);
		_Connector.Send(data);
	}

	public static void SendBuyStoryPassWithCurrency(uint story_id, uint id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateBuyStoryPassWithCurrency(story_id, id);
		_Connector.Send(data);
	}

	/// <summary>
	/// The user_id is supplied by the caller and not taken from any state in this class.
	/// </summary>
	public static void SendDeleteAccount(uint user_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateDeleteAccount(user_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// The command string is forwarded unparsed. The GM variant below differs only in the builder
	/// it calls.
	/// </summary>
	public static void SendDevCmd(string command)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateDevCmd(command);
		_Connector.Send(data);
	}

	public static void SendGmCmd(string command)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateGmCmd(command);
		_Connector.Send(data);
	}

	public static void SendWatchVideoAdsFinish()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateWatchVideoAdsFinish();
		_Connector.Send(data);
	}

	/// <summary>
	/// id is forwarded as a bare uint, with no lookup against any product list here.
	/// </summary>
	public static void SendTradeProduct(uint id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateTradeProduct(id);
		_Connector.Send(data);
	}

	public static void SendUpdateVideoAdsCooldown()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateVideoAdsCooldown();
		_Connector.Send(data);
	}

	public static void SendRecalculate()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRecalculate();
		_Connector.Send(data);
	}

	public static void SendRequestReferralShop()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestReferralShop();
		_Connector.Send(data);
	}

	/// <summary>
	/// Like SendTradeProduct, it passes a single uint id straight to its builder.
	/// </summary>
	public static void SendGetReferralItem(uint id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateGetReferralItem(id);
		_Connector.Send(data);
	}

	public static void SendVerifyReferralCode(string referral_code)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateVerifyReferralCode(referral_code);
		_Connector.Send(data);
	}

	public static void SendUpdateReferralGiftTimer()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateReferralGiftTimer();
		_Connector.Send(data);
	}

	public static void SendActiveReferralGift()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateActiveReferralGift();
		_Connector.Send(data);
	}

	/// <summary>
	/// product_id is a string passed unchanged, as in SendRequestCheckUserNoAds below.
	/// </summary>
	public static void SendNewbiePromoPurchased(string product_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateNewbiePromoPurchased(product_id);
		_Connector.Send(data);
	}

	public static void SendUpdateOpenNewbieBanner()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateOpenNewbieBanner();
		_Connector.Send(data);
	}

	/// <summary>
	/// Pairs a promotion name with a status array, and both are forwarded as given, including an
	/// empty array.
	/// </summary>
	public static void SendUpdatePromotionPurchased(string promotion_name, string[] status)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdatePromotionPurchased(promotion_name, status);
		_Connector.Send(data);
	}

	public static void SendUpdateNotShowPromotion()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateNotShowPromotion();
		_Connector.Send(data);
	}

	public static void SendRequestUpdatePromotionPurchasedStatus()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestUpdatePromotionPurchasedStatus();
		_Connector.Send(data);
	}

	public static void SendUpdateNoAdsTimer()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateNoAdsTimer();
		_Connector.Send(data);
	}

	public static void SendRequestCheckUserNoAds(string product_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestCheckUserNoAds(product_id);
		_Connector.Send(data);
	}

	public static void SendEndSuggestStoryNew()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateEndSuggestStoryNew();
		_Connector.Send(data);
	}

	public static void SendVoteStory(uint story_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateVoteStory(story_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// choose is a free-form string forwarded unchanged.
	/// </summary>
	public static void SendVoteGenderPoll(string choose)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateVoteGenderPoll(choose);
		_Connector.Send(data);
	}

	public static void SendRequestDailyLoginData()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateRequestDailyLoginData();
		_Connector.Send(data);
	}

	public static void SendCheckin()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateCheckin();
		_Connector.Send(data);
	}

	/// <summary>
	/// Unlike SendCheckin, this form carries an index. SendReceiveDoubleCheckinReward below also
	/// takes a uint index through its own builder.
	/// </summary>
	public static void SendCheckinV2(uint index)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateCheckinV2(index);
		_Connector.Send(data);
	}

	public static void SendReceiveDoubleCheckinReward(uint index)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateReceiveDoubleCheckinReward(index);
		_Connector.Send(data);
	}

	public static void SendReceiveMissionReward(uint mission_id)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateReceiveMissionReward(mission_id);
		_Connector.Send(data);
	}

	/// <summary>
	/// The keyword selects the mission and update_amount is added as given. An amount of zero still
	/// sends a message.
	/// </summary>
	public static void SendUpdateMissionProgress(string mission_keyword, uint update_amount)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateUpdateMissionProgress(mission_keyword, update_amount);
		_Connector.Send(data);
	}

	/// <summary>
	/// The query string is sent as typed, without trimming or an empty check.
	/// </summary>
	public static void SendStorySearchQuery(string query)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateStorySearchQuery(query);
		_Connector.Send(data);
	}

	/// <summary>
	/// All state updates go in the single message built from the array, rather than in one send per
	/// mail.
	/// </summary>
	public static void SendMailUpdateState(MailUpdateStateData[] states)
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateMailUpdateState(states);
		_Connector.Send(data);
	}

	/// <summary>
	/// Takes no filter arguments, so the builder gets nothing that narrows which mails are
	/// affected.
	/// </summary>
	public static void SendMailDeleteAll()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateMailDeleteAll();
		_Connector.Send(data);
	}

	/// <summary>
	/// Like the delete-all method, it passes no selection, and the claim covers whatever the
	/// builder's message describes.
	/// </summary>
	public static void SendMailClaimAll()
	{
		if (_Connector == null || !_Connector.Connected())
		{
			return;
		}
		byte[] data = ApiTranslator.CreateMailClaimAll();
		_Connector.Send(data);
	}
}
