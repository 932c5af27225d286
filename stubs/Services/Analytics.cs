// Stand-in for the analytics and marketing SDKs (Firebase, Adjust, activity/campaign/exception collectors): each call logs its event.
using System;
using Newtonsoft.Json;
using UnityEngine;

namespace Gameindy.Analytic
{
    // Also reachable as the global GameFirebase (a subclass below), so it is not static.
    public class GameFirebase
    {
        public enum BannerType
        {
            URL,
            STORY,
            SHOP
        }

        protected GameFirebase()
        {
        }

        // Enum parameters take the game's own GameType.CurrencyType.
        private static void Log(string name, params object[] args) => Debug.Log($"GameFirebase {name}({string.Join(", ", args)})");

        public static void ABTestParam(string value) => Log(nameof(ABTestParam), value);
        public static void AdsResult(string value) => Log(nameof(AdsResult), value);
        public static void AppleLogin() => Log(nameof(AppleLogin));
        public static void AppleLoginComplete() => Log(nameof(AppleLoginComplete));
        public static void BuyIAPCancel(string value) => Log(nameof(BuyIAPCancel), value);
        public static void BuyIAPSuccess(string value) => Log(nameof(BuyIAPSuccess), value);
        public static void BuyNow(Enum currency) => Log(nameof(BuyNow), currency);
        public static void BuyRefillCurrencySuccess(Enum currency) => Log(nameof(BuyRefillCurrencySuccess), currency);
        public static void BuyStoryPass(int day, int storyId) => Log(nameof(BuyStoryPass), day, storyId);
        public static void CancelBuyAll(string value) => Log(nameof(CancelBuyAll), value);
        public static void CancelDonate() => Log(nameof(CancelDonate));
        public static void ChangeAvatar() => Log(nameof(ChangeAvatar));
        public static void ChangeBio() => Log(nameof(ChangeBio));
        public static void ChangeName() => Log(nameof(ChangeName));
        public static void CloseBanner(string value) => Log(nameof(CloseBanner), value);
        public static void CloseInsufficientCurrencyDialog(Enum currency) => Log(nameof(CloseInsufficientCurrencyDialog), currency);
        public static void CloseShop(Enum currency) => Log(nameof(CloseShop), currency);
        public static void ConfirmDonate() => Log(nameof(ConfirmDonate));
        public static void ContinueRead(int value) => Log(nameof(ContinueRead), value);
        public static void DailyLoginSuccess() => Log(nameof(DailyLoginSuccess));
        public static void DonateChoice(string value) => Log(nameof(DonateChoice), value);
        public static void DonateComplete() => Log(nameof(DonateComplete));
        public static void DoubleDailyLoginReward() => Log(nameof(DoubleDailyLoginReward));
        public static void EditProfile() => Log(nameof(EditProfile));
        public static void EndRoomRecommendButton() => Log(nameof(EndRoomRecommendButton));
        public static void EventSlideLeft(int value) => Log(nameof(EventSlideLeft), value);
        public static void EventSlideRight(int value) => Log(nameof(EventSlideRight), value);
        public static void ExitRoom(int value) => Log(nameof(ExitRoom), value);
        public static void GoogleLogin() => Log(nameof(GoogleLogin));
        public static void GoogleLoginComplete() => Log(nameof(GoogleLoginComplete));
        public static void GuestBindAppleId() => Log(nameof(GuestBindAppleId));
        public static void GuestBindGameindyId() => Log(nameof(GuestBindGameindyId));
        public static void GuestBindGoogle() => Log(nameof(GuestBindGoogle));
        public static void GuestBindLine() => Log(nameof(GuestBindLine));
        public static void GuestBindOnIAPWarning() => Log(nameof(GuestBindOnIAPWarning));
        public static void IgnoreTrackLoadBundleStartGameFailed() => Log(nameof(IgnoreTrackLoadBundleStartGameFailed));
        public static void LineLoginComplete() => Log(nameof(LineLoginComplete));
        public static void LineLoginInit() => Log(nameof(LineLoginInit));
        public static void LoadBundleAfterLoginFailed() => Log(nameof(LoadBundleAfterLoginFailed));
        public static void LoadBundleBegin() => Log(nameof(LoadBundleBegin));
        public static void LoadBundleComplete() => Log(nameof(LoadBundleComplete));
        public static void LoadBundleStartGameFailed() => Log(nameof(LoadBundleStartGameFailed));
        public static void LobbyCategoryClick(string value) => Log(nameof(LobbyCategoryClick), value);
        public static void LobbyCategorySlide(string value) => Log(nameof(LobbyCategorySlide), value);
        public static void LobbySlide(int direction, string category, float percent) => Log(nameof(LobbySlide), direction, category, percent);
        public static void LogMessage(string message, bool value = false) => Log(nameof(LogMessage), message, value);
        public static void LoginGameIndy() => Log(nameof(LoginGameIndy));
        public static void LoginGameIndyComplete() => Log(nameof(LoginGameIndyComplete));
        public static void LoginGuest() => Log(nameof(LoginGuest));
        public static void LoginSuccess() => Log(nameof(LoginSuccess));
        public static void LoginView() => Log(nameof(LoginView));
        public static void NovelBuyAll(string value) => Log(nameof(NovelBuyAll), value);
        public static void NovelBuyAllComplete() => Log(nameof(NovelBuyAllComplete));
        public static void NovelNextEp() => Log(nameof(NovelNextEp));
        public static void OpenBanner(BannerType type, string value) => Log(nameof(OpenBanner), type, value);
        public static void OpenCheckpointDetail(int value) => Log(nameof(OpenCheckpointDetail), value);
        public static void OpenDonate() => Log(nameof(OpenDonate));
        public static void OpenInsufficientCurrencyDialog(Enum currency) => Log(nameof(OpenInsufficientCurrencyDialog), currency);
        public static void OpenNovelFromHamburger() => Log(nameof(OpenNovelFromHamburger));
        public static void OpenNovelFromIndex() => Log(nameof(OpenNovelFromIndex));
        public static void OpenPopup(string value) => Log(nameof(OpenPopup), value);
        public static void OpenProfile() => Log(nameof(OpenProfile));
        public static void OpenSearch() => Log(nameof(OpenSearch));
        public static void OpenShop() => Log(nameof(OpenShop));
        public static void OpenShopByCurrency(Enum currency) => Log(nameof(OpenShopByCurrency), currency);
        public static void OpenShopViaInsufficientCurrencyDialog() => Log(nameof(OpenShopViaInsufficientCurrencyDialog));
        public static void PressCreateOneShot() => Log(nameof(PressCreateOneShot));
        public static void ProfileCheckpointAddSlot(string value) => Log(nameof(ProfileCheckpointAddSlot), value);
        public static void ProfileCheckpointSeeAll() => Log(nameof(ProfileCheckpointSeeAll));
        public static void ProfileDeleteCheckpoint(int storyId, string value) => Log(nameof(ProfileDeleteCheckpoint), storyId, value);
        public static void ProfileStorySeeAll(string value) => Log(nameof(ProfileStorySeeAll), value);
        public static void ProfileStorySlot(string name, int index) => Log(nameof(ProfileStorySlot), name, index);
        public static void PromoPackClick(string promotion, string productId) => Log(nameof(PromoPackClick), promotion, productId);
        public static void PromoPurchaseSuccess(string promotion, string productId) => Log(nameof(PromoPurchaseSuccess), promotion, productId);
        public static void ReadWithAds(int storyId, string from, bool done = false) => Log(nameof(ReadWithAds), storyId, from, done);
        public static void ReadWithInsufficientAds(int storyId, string value) => Log(nameof(ReadWithInsufficientAds), storyId, value);
        public static void RecommendStory() => Log(nameof(RecommendStory));
        public static void RegisterGuest() => Log(nameof(RegisterGuest));
        public static void RegisterGuestComplete() => Log(nameof(RegisterGuestComplete));
        public static void ResetToCheckpoint(int storyId, string value) => Log(nameof(ResetToCheckpoint), storyId, value);
        public static void RewardPageClick() => Log(nameof(RewardPageClick));
        public static void RewardPageOpen() => Log(nameof(RewardPageOpen));
        public static void SaveEditProfile() => Log(nameof(SaveEditProfile));
        public static void SearchStory(string value) => Log(nameof(SearchStory), value);
        public static void SeeAllLobby(string value) => Log(nameof(SeeAllLobby), value);
        public static void SeeAllStoryInterest() => Log(nameof(SeeAllStoryInterest));
        public static void ShopSlideLeft(string name, int index) => Log(nameof(ShopSlideLeft), name, index);
        public static void Skip(string value) => Log(nameof(Skip), value);
        public static void SocialClick(string value) => Log(nameof(SocialClick), value);
        public static void StoryAtLobbyPage(string name, int index) => Log(nameof(StoryAtLobbyPage), name, index);
        public static void StoryBeginChapter(int storyId, string value) => Log(nameof(StoryBeginChapter), storyId, value);
        public static void StoryInterest() => Log(nameof(StoryInterest));
        public static void StoryPrevious() => Log(nameof(StoryPrevious));
        public static void StoryRecommendClick(uint storyId) => Log(nameof(StoryRecommendClick), storyId);
        public static void StoryViewFromMore(string value) => Log(nameof(StoryViewFromMore), value);
        public static void SuggestGenreClick(string value) => Log(nameof(SuggestGenreClick), value);
        public static void SwipeToBanner(string value) => Log(nameof(SwipeToBanner), value);
        public static void TOSPopup() => Log(nameof(TOSPopup));
        public static void TermOfServiceConfirm() => Log(nameof(TermOfServiceConfirm));
    }
}

public class GameFirebase : Gameindy.Analytic.GameFirebase
{
    private GameFirebase()
    {
    }
}

public static class FirebaseHelper
{
    public static void OnRecvFirebaseEvent(string name, string param_name) => Debug.Log($"FirebaseHelper {name}({param_name})");

    // The parameters are the project's FireBaseParamData[] (a type of the game, not of this library).
    public static void OnRecvFirebaseEventCustom(string name, object[] param) => Debug.Log($"FirebaseHelper {name}({JsonConvert.SerializeObject(param)})");
}

namespace Pritaza
{
    public static class Adjust
    {
        public enum LogLevel
        {
            VERBOSE
        }

        public class AdjustArgs
        {
            public string appToken;
            public long[] secretKey;
        }

        public class Attribution
        {
            public string network;
            public string adgroup;
            public string campaign;
        }

        // No attribution ever comes back here, so onAttribution is not called.
        public static void Setup(AdjustArgs args, LogLevel logLevel, Action<Attribution> onAttribution, bool sendInBackground) => Debug.Log($"Adjust Setup({args?.appToken}, {logLevel}, {sendInBackground})");

        public static void SetupRevenueEvent(string token, double amount, string currency) => Debug.Log($"Adjust SetupRevenueEvent({token}, {amount}, {currency})");
    }

    public static class ActivityCollector
    {
        public static void SendUserActivity(string name, string jsonParams = null) => Debug.Log($"ActivityCollector SendUserActivity({name}, {jsonParams})");

        public static void SetUsername(string username) => Debug.Log($"ActivityCollector SetUsername({username})");
    }

    public static class ExceptionCollector
    {
        public static void SetUsername(string username) => Debug.Log($"ExceptionCollector SetUsername({username})");
    }

    // Keeps the attribution result it is given and hands it back as the campaign.
    public static class CampaignTracker
    {
        private static string result = "";

        public static string GetResultData() => result;

        public static void SetAdjustResult(string adjustResult)
        {
            Debug.Log($"CampaignTracker SetAdjustResult({adjustResult})");
            result = adjustResult;
        }
    }
}
