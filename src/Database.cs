/*
 * Loads game configuration from YAML text assets, fetched through the addressable loader, and
 * serves it to the rest of the game through lookup methods. Each loader asks LoadDatabaseFile for
 * the asset text. It then hands the parse to ReadData, which runs it on a new worker thread and
 * enqueues the returned completion Action on the Unity main thread. LoadData feeds the listed
 * startup loaders, with their onComplete callbacks, to a LoadQueue. Parsed results live in
 * instance fields, plus one static dictionary for localized text, and are written from worker
 * threads without locks, so getters should be called only after the matching completion has run.
 * Several getters fall back to a placeholder entry rather than failing when a key is missing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Pritaza;
using UnityEngine;
using Application = UnityEngine.Device.Application;

using UnityEngine.Rendering;
using YamlDotNet.Serialization;
using YamlDotNet.Serialization.NamingConventions;

/// <summary>
/// One instance holds one copy of every loaded table, while localized text is static and shared by
/// all instances.
/// </summary>
public class Database
{
    /// <summary>
    /// Server entry built by LoadServerList: ChannelList holds host and port pairs, and Languages
    /// holds the locale names that parsed as Language values.
    /// </summary>
    public struct ServerData
    {
        public string Name { get; }
        public IReadOnlyList<GameNetwork.EndPoint> ChannelList { get; }
        public IReadOnlyList<Language> Languages { get; }

        public ServerData(string name, IReadOnlyList<GameNetwork.EndPoint> channelList,
            IReadOnlyList<Language> languages)
        {
            Name = name;
            ChannelList = channelList;
            Languages = languages;
        }
    }

    /// <summary>
    /// Currency row keyed by its Type in the currency table; a type with no row resolves to the
    /// None row, whose strings are empty.
    /// </summary>
    public struct CurrencyData
    {
        public int Id { get; }
        public GameType.CurrencyType Type { get; }
        public string Name { get; }
        public string Unit { get; }
        public string Image { get; }

        public CurrencyData(int id, GameType.CurrencyType type, string name, string unit, string image)
        {
            Id = id;
            Type = type;
            Name = name;
            Unit = unit;
            Image = image;
        }
    }

    /// <summary>
    /// Product row stored per ShopCategory; Saving defaults to 0 when the caller passes none.
    /// </summary>
    public struct ShopData
    {
        public string Id { get; }
        public string ProductId { get; }
        public string Image { get; }
        public string Desc { get; }
        public int Quantity { get; }
        public float Saving { get; }

        public ShopData(string id, string productId, string image, string desc, int quantity, float saving = 0f)
        {
            Id = id;
            ProductId = productId;
            Image = image;
            Desc = desc;
            Quantity = quantity;
            Saving = saving;
        }
    }

    /// <summary>
    /// Referral reward tier; ObtainData keeps only the rewards that had a type, a name and an
    /// integer quantity.
    /// </summary>
    public struct ReferralShopData
    {
        public int Id { get; }
        public string Image { get; }
        public int Person { get; }
        public ShopObtainData[] ObtainData { get; }

        public ReferralShopData(int id, string image, int person, ShopObtainData[] obtainData)
        {
            Id = id;
            Image = image;
            Person = person;
            ObtainData = obtainData;
        }
    }

    public struct ShopObtainData
    {
        public GameType.ShopObtainType Type { get; }
        public string Name { get; }
        public int Quantity { get; }

        public ShopObtainData(GameType.ShopObtainType type, string name, int quantity)
        {
            Type = type;
            Name = name;
            Quantity = quantity;
        }
    }

    /// <summary>
    /// Story pass price row; the id 0 row added by LoadStoryPass is what GetStoryPass returns for
    /// unknown ids.
    /// </summary>
    public struct StoryPassData
    {
        public int Id { get; }
        public string Name { get; }
        public GameType.CurrencyType Currency { get; }
        public int PriceAmount { get; }

        public StoryPassData(int id, string name, GameType.CurrencyType currency, int priceAmount)
        {
            Id = id;
            Name = name;
            Currency = currency;
            PriceAmount = priceAmount;
        }
    }

    /// <summary>
    /// Shop section keys, matched case-insensitively against each category name in the shop file,
    /// and a name that matches nothing becomes None (-1). Numeric text also parses, so a category
    /// of '3' maps to Ticket.
    /// </summary>
    public enum ShopCategory : int
    {
        None = -1,
        DiamondPromo = 0,
        TicketPromo = 1,
        NoAds = 2,
        Ticket = 3,
        Diamond = 4,
        ReferralCode = 5,
        VideoAds = 6
    }

    /// <summary>
    /// Field names are lowercase with underscores because the deserializer built here matches YAML
    /// keys to member names exactly as written. Colors are kept as hex text without '#'.
    /// </summary>
    public struct CategoryData
    {
        public string name;
        public string background_color;
        public string font_color;

        public CategoryData(string name, string bgColor, string textColor)
        {
            this.name = name;
            this.background_color = bgColor;
            this.font_color = textColor;
        }
    }

    /// <summary>
    /// Deserialized straight from the A/B test file, so the keys name, default_value and type must
    /// match these fields. default_value keeps whatever object the deserializer produces for the
    /// YAML value.
    /// </summary>
    public struct ABTestData
    {
        public string name;
        public object default_value;
        public string type;

        public ABTestData(string name, object default_value, string type)
        {
            this.name = name;
            this.default_value = default_value;
            this.type = type;
        }
    }

    public struct StoryThumbnailData
    {
        public int story_id;
        public string name;
        public string image;
        public string[] author;
        public bool isLightNovel;

        
        /// <summary>
        /// Turns a null author into an empty array so callers can iterate author without a null
        /// check; GetStoryThumbnail's 'err' entry passes null and gets an empty array.
        /// </summary>
        public StoryThumbnailData(int story_id, string name, string image, bool isLightNovel = false,string[] author = null)
        {
            this.story_id = story_id;
            this.name = name;
            this.image = image;
            this.author = author == null ? new string[0] : author;
            this.isLightNovel = isLightNovel;
        }
    }
    
    /// <summary>
    /// Asset keys for the config files, all under one folder, each passed unchanged to the
    /// addressable loader.
    /// </summary>
    private const string Prefix = "configs/";
    private const string ServerDataPath = Prefix + "server";
    private const string CurrencyDataPath = Prefix + "currency";
    private const string IAPDataPath = Prefix + "iap";
    private const string ShopDataPath = Prefix + "shop";
    private const string AvatarDataPath = Prefix + "avatar";
    private const string ReferralDataPath = Prefix + "referral-shop";
    private const string StoryPassDataPath = Prefix + "story-pass";
    private const string PromotionShopDataPathV2 = Prefix + "shop-promotionV2";
    private const string CategoryDisplayDataPath = Prefix + "story-category";
    private const string ABTestDataPath = Prefix + "ab-test";
    private const string StoryThumbnailPath = Prefix + "story-thumbnail-2";
    private const string NoticePath = Prefix + "notice";

    /// <summary>
    /// Tables filled by the loaders on worker threads. Each one is null, or only partly filled,
    /// until its loader's completion runs.
    /// </summary>
    private List<ServerData> serverData;
    private Dictionary<GameType.CurrencyType, CurrencyData> currency;
    private Dictionary<ShopCategory, ShopData[]> shop;
    private List<string> avatars;
    private List<ReferralShopData> referralShop;
    private Dictionary<int, StoryPassData> storyPass;
    private Dictionary<string, List<PromotionShopRewardData>> promotionShop;
    private Dictionary<string, CategoryData> categoryDatas;
    private List<ABTestData> abTest;

    /// <summary>
    /// Created once with the object and only ever added to, never cleared, so a second
    /// LoadStoryThumbnail on the same instance would meet its ids again and throw from Add.
    /// </summary>
    private Dictionary<int, StoryThumbnailData> storyThumbnailDatas = new Dictionary<int, StoryThumbnailData>();

    /// <summary>
    /// Same lifetime as storyThumbnailDatas: filled once, so a repeated notice load throws on names
    /// already present.
    /// </summary>
    private Dictionary<string, NoticeMessage[]> noticeMessages = new Dictionary<string, NoticeMessage[]>();

    /// <summary>
    /// Source of every TextAsset; LoadDatabaseFile is the only method here that uses it.
    /// </summary>
    private readonly AddressableBundleInternal addressable;
    private const string LocalizePrefixPath = "database/localize/";
    /// <summary>
    /// Static, so all Database instances share one localization table, keyed first by language name
    /// ('th', 'en') and then by message key. LoadLocalizeMessage clears and refills it.
    /// </summary>
    private static Dictionary<string, Dictionary<string, string>> localizeMessages = new Dictionary<string, Dictionary<string, string>>();

    public Database(AddressableBundleInternal addressable)
    {
        this.addressable = addressable;
    }

    /// <summary>
    /// Runs each startup table loader through a LoadQueue, with callback as the final step. Every
    /// loader has the Action&lt;Action&gt; shape and calls its argument, via ReadData, once its
    /// data is stored. The server list and IAP data are not in this list; they load through their
    /// own public methods.
    /// </summary>
    public void LoadData(Action callback)
    {
        List<Action<Action>> loadFn = new List<Action<Action>>();
        loadFn.Add(LoadCurrency);
        loadFn.Add(LoadShop);
        loadFn.Add(LoadAvatar);
        loadFn.Add(LoadReferralShop);
        loadFn.Add(LoadStoryPass);
        loadFn.Add(LoadPromotionShop);
        loadFn.Add(LoadCategoryData);
        loadFn.Add(LoadABTestParam);
        loadFn.Add(LoadStoryThumbnail);
        loadFn.Add(LoadNoticeMessage);
        loadFn.Add(LoadLocalizeMessage);

        LoadQueue loadQueue = new LoadQueue(loadFn, callback);
        loadQueue.StartLoad();
    }


    /// <summary>
    /// Null until LoadServerList has completed.
    /// </summary>
    public IReadOnlyList<ServerData> GetServerData()
    {
        return serverData;
    }

    /// <summary>
    /// Looks up the type and, when it is absent, falls back to the None row that LoadCurrency adds
    /// after parsing, logging a warning and returning that row's empty name. The explicit exception
    /// is reached only when even None is missing, meaning the currency table has not finished
    /// loading.
    /// </summary>
    public string GetCurrencyName(GameType.CurrencyType type)
    {
        if (!currency.TryGetValue(type, out var data))
        {
            if (!currency.TryGetValue(GameType.CurrencyType.None, out data))
            {
                throw new Exception($"currency data {type} not found");
            }
            else
            {
                Debug.LogWarning($"currency data {type} not found");
            }
        }

        return data.Name;
    }

    /// <summary>
    /// Same None fallback as GetCurrencyName, returning the unit text, which is empty for an
    /// unknown type.
    /// </summary>
    public string GetCurrencyUnit(GameType.CurrencyType type)
    {
        if (!currency.TryGetValue(type, out var data))
        {
            if (!currency.TryGetValue(GameType.CurrencyType.None, out data))
            {
                throw new Exception($"currency data {type} not found");
            }
            else
            {
                Debug.LogWarning($"currency data {type} not found");
            }
        }

        return data.Unit;
    }

    /// <summary>
    /// Same None fallback again, returning the image name, so an unknown type yields an empty
    /// string.
    /// </summary>
    public string GetCurrencyImage(GameType.CurrencyType type)
    {
        if (!currency.TryGetValue(type, out var data))
        {
            if (!currency.TryGetValue(GameType.CurrencyType.None, out data))
            {
                throw new Exception($"currency data {type} not found");
            }
            else
            {
                Debug.LogWarning($"currency data {type} not found");
            }
        }

        return data.Image;
    }

    public List<string> GetAvatarData() =>avatars;
    /// <summary>
    /// Index 0 is the 'default' entry LoadAvatar adds before the file's names, so any index at or
    /// past Count returns 'default'; for example, 7 with 5 avatars. Only the upper bound is
    /// checked, so the index must not be negative.
    /// </summary>
    public string GetAvatar(int index)
    {
        if (index >= avatars.Count)
        {
            return avatars[0];
        }

        return avatars[index];
    }
    public Dictionary<ShopCategory, ShopData[]> GetShopData() => shop;
    public List<ReferralShopData> GetReferralShopData() => referralShop;

    /// <summary>
    /// Unknown ids fall back, with a warning, to the id 0 row: empty name, None currency and price
    /// 0. The throw is reached only if that row is missing because LoadStoryPass has not finished.
    /// </summary>
    public StoryPassData GetStoryPass(int id)
    {
        if (!storyPass.TryGetValue(id, out var data))
        {
            if (!storyPass.TryGetValue(0, out data))
            {
                throw new Exception($"story pass data {id} not found");
            }
            else
            {
                Debug.LogWarning($"story pass data {id} not found");
            }
        }

        return data;
    }
    public Dictionary<int, StoryPassData> GetStoryPassData() => storyPass;

    /// <summary>
    /// Returns every promotion grouped under that promotion_name, in file order, or null for a name
    /// with no entries.
    /// </summary>
    public List<PromotionShopRewardData> GetPromotionShop(string category)
    {
        return promotionShop.ContainsKey(category) ? promotionShop[category] : null;
    }

    /// <summary>
    /// An unknown category gets background '000000' and font 'FFFFFF', following the constructor's
    /// order of name, background, font.
    /// </summary>
    public CategoryData GetCategoryData(string categoryName)
    {
        if (categoryDatas.ContainsKey(categoryName))
        {
            return categoryDatas[categoryName];
        }

        else return new CategoryData(categoryName,"000000","FFFFFF");
    }
    
    public List<ABTestData> GetABTestDatas() => abTest;

    /// <summary>
    /// A missing id returns a marker entry with id 0 and with name and image both 'err', which
    /// GetStoryThumbnails checks for in order to drop unknown ids.
    /// </summary>
    public StoryThumbnailData GetStoryThumbnail(int id)
    {
        return storyThumbnailDatas.TryGetValue(id, out var data) ? data : new StoryThumbnailData(0, "err", "err",false,null);
    }

    /// <summary>
    /// Keeps the order of ids and repeats duplicates. For ids [5, 99, 5] where only 5 is loaded,
    /// the result holds story 5 twice.
    /// </summary>
    public List<StoryThumbnailData> GetStoryThumbnails(int[] ids)
    {
        var data = new List<StoryThumbnailData>();
        foreach (var id in ids)
        {
            var newData = GetStoryThumbnail(id);
            if (!(newData.name.Equals("err")))
                data.Add(newData);
        }

        return data;
    }

    public Dictionary<string, NoticeMessage[]> GetNoticeMessages() => noticeMessages;

    /// <summary>
    /// Parses the server file on a worker thread into ServerData, and stores the list before the
    /// callback is queued to the main thread.
    /// </summary>
    public void LoadServerList(Action callback)
    {
        LoadDatabaseFile(ServerDataPath, result =>
        {
            ReadData(() =>
            {
                var list = new List<ServerData>();
                var deserializer = new DeserializerBuilder().Build();
                var serverDataList = deserializer.Deserialize<Dictionary<object, object>[]>(result);

                foreach (var serverData in serverDataList)
                {
                    var channelInfoList = new List<GameNetwork.EndPoint>();
                    var languages = new List<Language>();
                    // A server without a name gets 'Unknown Server' instead of being skipped.
                    if (!serverData.TryGetValue("name", out var host))
                    {
                        host = "Unknown Server";
                    }

                    if (serverData.TryGetValue("channel", out var channels))
                    {
                        // Channels are read only when 'channel' is a YAML sequence; items in it
                        // that are not mappings are ignored, and other shapes leave the channel
                        // list empty.
                        if (channels is List<object> channelsList)
                        {
                            foreach (var c in channelsList)
                            {
                                if (c is Dictionary<object, object> cc)
                                {
                                    if (!cc.TryGetValue("host", out var chost))
                                    {
                                        chost = "";
                                    }

                                    // A missing port becomes the text '0' so one parse path covers
                                    // both cases, and a port that is not an integer also ends as
                                    // 0. For example, port 7777 arrives as the scalar text '7777'
                                    // and parses to 7777.
                                    if (!cc.TryGetValue("port", out var cPort))
                                    {
                                        cPort = "0";
                                    }

                                    if (!int.TryParse(cPort.ToString(), out var cPortNumber))
                                    {
                                        cPortNumber = 0;
                                    }

                                    channelInfoList.Add(
                                        new GameNetwork.EndPoint(chost.ToString(), cPortNumber));
                                }
                            }

                            // The 'local' list is read inside the channel branch, so languages are
                            // collected only for servers that also have a channel sequence.
                            if (serverData.TryGetValue("local", out var languagesList))
                            {
                                if (languagesList is List<object> langList)
                                {
                                    foreach (var lang in langList)
                                    {
                                        // Case-sensitive match against Language names, so 'th' and
                                        // 'en' parse while other spellings are dropped.
                                        if (Enum.TryParse(lang.ToString(), out Language langType))
                                            languages.Add(langType);
                                    }
                                }
                            }
                        }
                    }

                    list.Add(new ServerData(host.ToString(), channelInfoList, languages));
                }
                
                // Inside the loop, serverData named the loop variable; here it is the field again,
                // assigned once the whole list is built.
                serverData = list;

                // Returned rather than invoked so that ReadData runs it on the main thread after
                // the field is set.
                return callback;
            });
        });
    }

    /// <summary>
    /// Deserializes the IAP file straight into IAPData, whose keys must match its field names, and
    /// hands the result to callback on the main thread without storing it.
    /// </summary>
    public void LoadIAPData(Action<IAPData> callback)
    {
        LoadDatabaseFile(IAPDataPath, text =>
        {
            ReadData(() =>
            {
                var deserializer = new DeserializerBuilder().Build();
                var data = deserializer.Deserialize<IAPData>(text);

                return () =>
                {
                    callback?.Invoke(data);
                };
            });
        });
    }

    private void LoadCurrency(Action onComplete)
    {
        // The dictionary is replaced before the asset load starts and is filled later on the
        // worker thread.
        currency = new Dictionary<GameType.CurrencyType, CurrencyData>();
        LoadDatabaseFile(CurrencyDataPath, loadedAsset =>
        {
            ReadData(() =>
            {
                var deserializer = new DeserializerBuilder().Build();
                var list = deserializer.Deserialize<Dictionary<object, object>[]>(loadedAsset);

                for (var i = 0; i < list.Length; i++)
                {
                    // A row is kept only if id is an integer, type, name, unit and image all
                    // exist, and type matches a CurrencyType name ignoring case. Incomplete rows
                    // are skipped silently, but a repeated type throws from Add. The file must not
                    // define a None row itself, since the fallback Add after the loop would then
                    // throw on the duplicate key.
                    if (list[i].TryGetValue("id", out var temp) && int.TryParse(temp.ToString(), out var id) &&
                        list[i].TryGetValue("type", out var typeObj) && list[i].TryGetValue("name", out var nameObj) &&
                        list[i].TryGetValue("unit", out var unitObj) && list[i].TryGetValue("image", out var imageObj) &&
                        Enum.TryParse(typeObj.ToString(), true, out GameType.CurrencyType type))
                    {
                        currency.Add(type, new CurrencyData(id, type, nameObj.ToString(), unitObj.ToString(), imageObj.ToString()));
                    }
                }

                //set currencyType none to prevent error when dictionary did not contains data
                currency.Add(GameType.CurrencyType.None, new CurrencyData(0,GameType.CurrencyType.None,"","",""));

                return onComplete;
            });
        });
    }

    void LoadShop(Action onComplete)
    {
        // Replaced before the load starts; entries appear only as the worker thread parses them.
        shop = new Dictionary<ShopCategory, ShopData[]>();
        LoadDatabaseFile(ShopDataPath, loadedAsset =>
        {
            ReadData(() =>
            {
                var deserializer = new DeserializerBuilder().Build();
                var list = deserializer.Deserialize<Dictionary<object, object>[]>(loadedAsset);

                foreach (var category in list)
                {
                    // Only mappings with both 'category' and 'products' become sections, and a
                    // product missing id, product_id, desc, image or rewards is left out of its
                    // section.
                    if (category.TryGetValue("category", out var temp) && category.ContainsKey("products"))
                    {
                        var productList = category["products"] as List<object>;
                        var dataList = new List<ShopData>();
                        foreach (var product in productList)
                        {
                            int quantity = 0;
                            float saving = 0;
                            var productDict = product as Dictionary<object, object>;
                            if (productDict.TryGetValue("id", out var id) && productDict.TryGetValue("product_id", out var productId) &&
                                productDict.TryGetValue("desc", out var desc) && productDict.TryGetValue("image", out var image) && productDict.ContainsKey("rewards"))
                            {
                                // A product's rewards give its quantity and saving; a reward without them leaves 0.
                                foreach (var reward in productDict["rewards"] as List<object>)
                                {
                                    var rewardDict = reward as Dictionary<object, object>;
                                    // Each reward overwrites the running values, so with several
                                    // rewards the last one carrying a key wins. A value that fails
                                    // to parse also resets the total to 0, since TryParse writes 0
                                    // on failure; rewards [quantity 10] then [quantity 'x'] give
                                    // quantity 0.
                                    if (rewardDict.TryGetValue("quantity", out var rewardQuantity)) int.TryParse(rewardQuantity.ToString(), out quantity);
                                    if (rewardDict.TryGetValue("saving", out var rewardSaving)) float.TryParse(rewardSaving.ToString(), out saving);
                                }
                                dataList.Add(new ShopData(id.ToString(), productId.ToString(), image.ToString(), desc.ToString(), quantity, saving));
                            }
                        }
                        // Unrecognised category names all map to None, so two of them in one file
                        // collide and Add throws on the duplicate key. The same happens for two
                        // names that match one ShopCategory.
                        if(!Enum.TryParse(temp.ToString(), true, out ShopCategory result)) result = ShopCategory.None;
                        shop.Add(result, dataList.ToArray());
                    }
                }

                return onComplete;
            });
        });
    }

    void LoadAvatar(Action onComplete)
    {
        // 'default' goes in first, synchronously, so index 0 is always it and names from the file
        // start at index 1.
        avatars = new List<string>();
        avatars.Add("default");
        LoadDatabaseFile(AvatarDataPath, loadedAssets =>
        {
            ReadData(() =>
            {
                var deserializer = new DeserializerBuilder().Build();
                var avatarData = deserializer.Deserialize<Dictionary<object, object>>(loadedAssets);
                // Without a 'name' key, the list holds only 'default'.
                if (avatarData.ContainsKey("name"))
                {
                    foreach (var name in avatarData["name"] as List<object>)
                    {
                        avatars.Add(name.ToString());
                    }
                }

                return onComplete;
            });
        });
    }


    void LoadReferralShop(Action onComplete)
    {
        referralShop = new List<ReferralShopData>();
        LoadDatabaseFile(ReferralDataPath, loadedAsset =>
        {
            ReadData(() =>
            {
                var deserializer = new DeserializerBuilder().Build();
                var list = deserializer.Deserialize<Dictionary<object, object>[]>(loadedAsset);

                foreach (var referralDict in list)
                {
                    // A tier needs an integer id, an image and an integer person count; a tier
                    // that passes must also carry an 'obtain' sequence, which is read by indexer.
                    if (referralDict.TryGetValue("id", out var idObj) &&
                        int.TryParse(idObj.ToString(), out int id)
                        && referralDict.TryGetValue("image", out var imgObj)
                        && referralDict.TryGetValue("person", out var personObj) &&
                        int.TryParse(personObj.ToString(), out int person))
                    {
                        var rewards = referralDict["obtain"] as List<object>;
                        var obtainDataList = new List<ShopObtainData>();
                        foreach (var r in rewards)
                        {
                            var rewardDict = r as Dictionary<object, object>;
                            // Rewards lacking a type, a name or an integer quantity are skipped,
                            // so ObtainData can be shorter than the file's list, or empty.
                            if (rewardDict.TryGetValue("type", out var rewardTypeObj) &&
                                rewardDict.TryGetValue("name", out var rewardNameObj) &&
                                rewardDict.TryGetValue("quantity", out var rewardQuantityObj) &&
                                int.TryParse(rewardQuantityObj.ToString(), out int rewardQuan))
                            {
                                var rewardType = Utility.ConvertStringToEnum<GameType.ShopObtainType>(rewardTypeObj.ToString());
                                var shopObtainData = new ShopObtainData(rewardType, rewardNameObj.ToString(),
                                    rewardQuan);
                                obtainDataList.Add(shopObtainData);
                            }
                        }

                        referralShop.Add(new ReferralShopData(id, imgObj.ToString(), person, obtainDataList.ToArray()));
                    }
                }

                return onComplete;
            });
        });
    }

    void LoadStoryPass(Action onComplete)
    {
        // Replaced before the load and filled on the worker thread; GetStoryPass depends on the id
        // 0 row added at the end.
        storyPass = new Dictionary<int, StoryPassData>();
        LoadDatabaseFile(StoryPassDataPath, loadedAsset =>
        {
            ReadData(() =>
            {
                var deserializer = new DeserializerBuilder().Build();
                var list = deserializer.Deserialize<Dictionary<object, object>[]>(loadedAsset);
                for (int i = 0; i < list.Length; i++)
                {
                    // An entry needs an integer id, a name and a price mapping. It is stored only
                    // when the price amount parses as an integer and its currency matches a
                    // CurrencyType name ignoring case, so an amount of '50' becomes 50. The file
                    // must not use id 0, as the fallback Add after the loop would then throw.
                    if (list[i].TryGetValue("id", out var tempId) && int.TryParse(tempId.ToString(), out var id) &&
                        list[i].TryGetValue("name", out var nameObj) &&
                        list[i].TryGetValue("price", out var priceObj))
                    {
                        var price = priceObj as Dictionary<object, object>;
                        if (price["amount"] != null && int.TryParse(price["amount"].ToString(), out var amount) &&
                            price["currency"] != null && Enum.TryParse(price["currency"].ToString(), true,
                                out GameType.CurrencyType currency))
                        {
                            storyPass.Add(id, new StoryPassData(id, nameObj.ToString(), currency, amount));
                        }
                    }
                }

                //set default storypass data to prevent entered wrong storypass id
                storyPass.Add(0, new StoryPassData(0,"",GameType.CurrencyType.None,0));
                return onComplete;
            });
        });
    }

    /// <summary>
    /// Groups promotion entries by promotion_name, each carrying reward amounts per platform.
    /// Parsing uses int.Parse and dictionary indexers, so a malformed or incomplete entry throws;
    /// the exception is rethrown on the worker thread and onComplete is not reached.
    /// </summary>
    void LoadPromotionShop(Action onComplete)
    {
        LoadDatabaseFile(PromotionShopDataPathV2, loadedAsset =>
        {
            ReadData(() =>
            {
                try
                {
                    // Created inside the parse, so promotionShop stays null until the worker
                    // thread reaches this point.
                    promotionShop = new Dictionary<string, List<PromotionShopRewardData>>();
                    var deserializer = new DeserializerBuilder().Build();
                    var list = deserializer.Deserialize<Dictionary<object, object>[]>(loadedAsset);

                    foreach(var promotionDict in list){
                        // Entries whose 'rewards' value is not a mapping are skipped, while a
                        // missing 'rewards' key throws from the indexer.
                        var rewardSection = promotionDict["rewards"] as Dictionary<object, object>;
                        if(rewardSection != null)
                        {
                            // Platforms the entry omits keep these defaults: reward_id and amount
                            // 0, saving and oldPrice null.
                            PromotionShopRewardData.RewardAmount androidRewardsDict = new PromotionShopRewardData.RewardAmount();
                            PromotionShopRewardData.RewardAmount iosRewardsDict        = new PromotionShopRewardData.RewardAmount();
                            PromotionShopRewardData.RewardAmount webglRewardsDict        = new PromotionShopRewardData.RewardAmount();

                            string rewardDesc = "";
                            // The 'android', 'ios' and 'webgl' keys must all exist, even as null,
                            // since each is read by indexer. A section that is present needs an
                            // integer amount and reward_id, while saving and oldPrice are
                            // optional.
                            Dictionary<object, object> androidSection = rewardSection["android"] as Dictionary<object, object>;
                            if (androidSection != null){
                                androidRewardsDict.amount = int.Parse(androidSection["amount"].ToString());
                                androidRewardsDict.reward_id = int.Parse(androidSection["reward_id"].ToString());

                                if(androidSection.ContainsKey("saving")){
                                    androidRewardsDict.saving = int.Parse(androidSection["saving"].ToString());
                                }

                                if(androidSection.ContainsKey("oldPrice")){
                                   androidRewardsDict.oldPrice = int.Parse(androidSection["oldPrice"].ToString());
                                }
                            }

                            Dictionary<object, object> iosSection = rewardSection["ios"] as Dictionary<object, object>;
                            if (iosSection != null){
                                iosRewardsDict.amount = int.Parse(iosSection["amount"].ToString());
                                iosRewardsDict.reward_id = int.Parse(iosSection["reward_id"].ToString());

                                if(iosSection.ContainsKey("saving")){
                                    iosRewardsDict.saving = int.Parse(iosSection["saving"].ToString());
                                }

                                if(iosSection.ContainsKey("oldPrice")){
                                   iosRewardsDict.oldPrice = int.Parse(iosSection["oldPrice"].ToString());
                                }
                            }

                            Dictionary<object, object> webglSection = rewardSection["webgl"] as Dictionary<object, object>;
                            if (webglSection != null){
                                webglRewardsDict.amount = int.Parse(webglSection["amount"].ToString());
                                webglRewardsDict.reward_id = int.Parse(webglSection["reward_id"].ToString());

                                if(webglSection.ContainsKey("saving")){
                                    webglRewardsDict.saving = int.Parse(webglSection["saving"].ToString());
                                }

                                if(webglSection.ContainsKey("oldPrice")){
                                   webglRewardsDict.oldPrice = int.Parse(webglSection["oldPrice"].ToString());
                                }
                            }

                            
                            // 'type' is required in rewards and kept as text.
                            PromotionShopRewardData.RewardData rewards = new PromotionShopRewardData.RewardData(){
                               android = androidRewardsDict,
                               ios = iosRewardsDict,
                               webgl = webglRewardsDict,
                               type = rewardSection["type"].ToString()
                            };

                            // desc is optional and stays empty when absent, while productId and
                            // promotion_name below are required.
                            if(promotionDict.ContainsKey("desc")){
                                rewardDesc = promotionDict["desc"].ToString();
                            }

                            var promo = new PromotionShopRewardData(){
                                productId = promotionDict["productId"].ToString(),
                                promotion_name = promotionDict["promotion_name"].ToString(),
                                rewards = rewards,
                                desc = rewardDesc
                            };


                            // Entries sharing a promotion_name accumulate in file order, so two
                            // 'weekly' entries give one list of two.
                            string promoName = promo.promotion_name;
                            if (promotionShop.ContainsKey(promoName)){
                                promotionShop[promoName].Add(promo);
                            }else{
                                promotionShop.Add(promoName,new List<PromotionShopRewardData>(){promo});
                            }
                        }
                    }

                    return onComplete;
                }
                catch (Exception e)
                {
                    throw e;
                }
            });
        });
    }

    void LoadNewPromotionShop(Action onComplete)
    {
    }

    /// <summary>
    /// Deserializes the category display rows and stores them by name, with '#' and surrounding
    /// spaces stripped from both colors, so '#FF8800 ' becomes 'FF8800'. A repeated name or a
    /// missing color throws, and categoryDatas is set only after every row succeeds.
    /// </summary>
    void LoadCategoryData(Action onComplete)
    {
        LoadDatabaseFile(CategoryDisplayDataPath, loadedAsset =>
        {
            ReadData(() =>
            {
                try
                {
                    var deserializer = new DeserializerBuilder().Build();
                    var list = deserializer.Deserialize<List<CategoryData>>(loadedAsset);

                    var db = new Dictionary<string, CategoryData>();

                    foreach (var c in list)
                    {
                        db.Add(c.name, new CategoryData(c.name,c.background_color.Replace("#","").Trim(),c.font_color.Replace("#","").Trim()));
                    }
                    categoryDatas = db;
                    return onComplete;
                }
                catch (Exception e)
                {
                    throw e;
                }
            });
        });
    }

    void LoadABTestParam(Action onComplete)
    {
        LoadDatabaseFile(ABTestDataPath, loadedAsset =>
        {
            ReadData(() =>
            {
                try
                {
                    var deserializer = new DeserializerBuilder().Build();
                    // Stores the file's rows unchanged and in file order, with no checks on their
                    // contents.
                    abTest = deserializer.Deserialize<List<ABTestData>>(loadedAsset);
                    return onComplete;
                }
                catch (Exception e)
                {
                    throw e;
                }
            });
        });
    }

    void LoadStoryThumbnail(Action onComplete)
    {
        LoadDatabaseFile(StoryThumbnailPath, loadedAsset =>
        {
            ReadData(() =>
            {
                try
                {
                    var deserializer = new DeserializerBuilder().Build();
                    var list = deserializer.Deserialize<Dictionary<object, object>[]>(loadedAsset);

                    foreach (var referralDict in list)
                    {
                        if (referralDict.TryGetValue("story_id", out var idObj) &&
                            int.TryParse(idObj.ToString(), out int id)
                            && referralDict.TryGetValue("name", out var nameObj)
                            && referralDict.TryGetValue("image", out var imageObj))
                        {
                            // author counts only when it is a YAML sequence; any other value, or
                            // no value, gives an empty array. Each item is converted with
                            // ToString.
                            var author = referralDict.TryGetValue("author", out var authorObj) && authorObj is List<object> authorList ? authorList : new List<object>();
                            // Convert.ToBoolean accepts only 'true' or 'false', ignoring case. Any
                            // other text throws FormatException, which the catch rethrows, so one
                            // bad flag stops the whole thumbnail load.
                            var isLightNovel = referralDict.TryGetValue("isLightNovel", out var isLightNovelObj) ? isLightNovelObj.ToString() : "false";
                            
                            storyThumbnailDatas.Add(id, new StoryThumbnailData(id, nameObj.ToString(), imageObj.ToString(),Convert.ToBoolean(isLightNovel.ToString()),author.Select(e => e.ToString()).ToArray()));
                        }
                    }

                    return onComplete;
                }
                catch (Exception e)
                {
                    throw e;
                }
            });
        });
    }

    /// <summary>
    /// Stores each notice group's messages under its name; a repeated name throws from Add.
    /// </summary>
    void LoadNoticeMessage(Action onComplete)
    {
        LoadDatabaseFile(NoticePath, loadedAsset =>
        {
            ReadData(() =>
            {
                try
                {
                    var deserializer = new DeserializerBuilder().Build();
                    var noticeDatas = deserializer.Deserialize<List<NoticeData>>(loadedAsset);

                    foreach (var noticeData in noticeDatas)
                    {
                        for (int i = 0; i < noticeData.messages.Length; i++)
                        {
                            // NoticeMessage is a struct, so msg is a copy; writing it back below
                            // is what makes the null title stick in the array.
                            var msg = noticeData.messages[i];
                            
                            // Empty titles become null, so callers have a single case to test for
                            // a missing title.
                            if (string.IsNullOrEmpty(msg.title))
                                msg.title = null;

                            noticeData.messages[i] = msg;
                        }
                        
                        noticeMessages.Add(noticeData.name, noticeData.messages);
                    }

                    return onComplete;
                }
                catch (Exception e)
                {
                    throw e;
                }
            });
        });
    }

    void LoadLocalizeMessage(Action onComplete)
    {
        // Every Language name, including 'none': here none, th and en.
        var langs = Enum.GetNames(typeof(Language));
        var completedCount = 0;
        // One less than the name count because 'none' is skipped, so with none, th and en this is
        // 2. The count assumes exactly one name is skipped.
        var queueCount = langs.Length - 1;

        // Called on the main thread through ReadData, so the counter is touched only there;
        // onComplete runs once the count reaches queueCount.
        void WhenLoadedSuccess()
        {
            completedCount += 1;
            if(completedCount >= queueCount){
                onComplete?.Invoke();
            }
        }

        // Clears the shared static table before refilling it, so lookups during a reload return
        // the key itself.
        localizeMessages.Clear();

        foreach(var lang in langs){
            if(lang != "none"){
                // The language's dictionary is registered before its file arrives, so the worker
                // thread only adds to an existing entry.
                localizeMessages.Add(lang, new Dictionary<string, string>());
                LoadDatabaseFile(LocalizePrefixPath + lang, loadedAsset => {
                    ReadData(() => {
                        // Parse errors are swallowed and completion is still counted, so a bad
                        // file leaves that language with whatever keys were added before the
                        // error.
                        try
                        {
                            var deserializer = new DeserializerBuilder().Build();
                            var messageDatas = deserializer.Deserialize<Dictionary<object, object>>(loadedAsset);

                            foreach (var message in messageDatas)
                            {
                                if (localizeMessages.TryGetValue(lang, out var dict))
                                {
                                    dict.Add(message.Key.ToString(), message.Value.ToString());
                                }
                            }
                        }
                        catch (Exception)
                        {
                            
                        }
                        return WhenLoadedSuccess;
                    });
                });
            }
           
        }
    }

    /// <summary>
    /// Trims the key, treats none as th, and returns the trimmed key itself when the language or
    /// the key is missing; for example, ' title ' with no entry returns 'title'.
    /// </summary>
    public static string GetLocalizeMessage(Language language, string key)
    {
        key = key.Trim();
        if (language == Language.none) language = Language.th;
        return localizeMessages.TryGetValue(language.ToString(), out var dict) && dict.TryGetValue(key, out var result) ? result : key;
    }

    /// <summary>
    /// Loads the named TextAsset and passes the text of its first result to callback. A null result
    /// raises FileNotFoundException inside the load callback, and callback is never called.
    /// </summary>
    private void LoadDatabaseFile(string fileName, Action<string> callback)
    {
        addressable.Load<TextAsset>(fileName, x =>
        {
            if (x == null)
            {
                throw new FileNotFoundException(fileName);
            }

            // The text is taken out as a string before Release, so the worker-thread parse that
            // follows does not need the asset handle.
            callback?.Invoke(x.Data.Result[0].text);
            x.Data.Release();
        });
    }

    /// <summary>
    /// Runs action on a new thread and enqueues the Action it returns on the main thread through
    /// the dispatcher. A null return queues nothing, and an exception thrown by action ends that
    /// thread without queuing anything, so the caller's completion never runs.
    /// </summary>
    private static void ReadData(Func<Action> action)
    {
        var thread = new Thread(() =>
        {
            var callback = action?.Invoke();
            if (callback != null)
            {
                UnityMainThreadDispatcher.Instance().Enqueue(callback);
            }
        });

        thread.Start();
    }

    /// <summary>
    /// Names double as localization file names under LocalizePrefixPath and as keys of
    /// localizeMessages; 'none' (-1) has no file.
    /// </summary>
    public enum Language
    {
        none = -1,
        th,
        en
    }

    /// <summary>
    /// Filled by name from the IAP file's consumable and nonconsumable lists.
    /// </summary>
    public struct IAPData
    {
        public string[] consumable;
        public string[] nonconsumable;
    }

    /// <summary>
    /// The keys name and messages in each notice entry map to these fields by exact name.
    /// </summary>
    public struct NoticeData
    {
        public string name;
        public NoticeMessage[] messages;
    }

    public struct NoticeMessage
    {
        public string title;
        public string message;
    }
    
    public struct PromotionShopRewardData
    {
        public string promotion_name;
        public string productId;
        public RewardData rewards;
        public string desc;
        
        public struct RewardData
        {
            public string type;
            public RewardAmount android;
            public RewardAmount webgl;
            public RewardAmount ios;
        }

        /// <summary>
        /// saving and oldPrice are nullable so that a value the section omits stays null instead of
        /// 0.
        /// </summary>
        public struct RewardAmount{
             public int reward_id;
             public int amount;
             public int? saving;
             public int? oldPrice;
        }
    }
}
