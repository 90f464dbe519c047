///The class uses to report PublisherLib about game processing
///and user actions.
public class Report
{
    public Report() { }

    public virtual void MainMenuShow() { }

    public virtual void RateMainMenuCanceled() { }

    //#lib-usage
    public virtual void OptionsShown() { }
    public virtual void PurchaseMainMenuShown() { }

    public enum UpsellScreenReason
    {
        MainMenu,
        Extras,
        DemoComplete,
    }
    public virtual void UpsellScreenShown(UpsellScreenReason source) { }

    public virtual void LevelStart(string levelID) { }
    public virtual void LevelFinish(string levelID) { }

    public virtual void MiniGamesStart(string miniGameID) { }
    public virtual void MiniGameSkipped(string miniGameID) { }
    public virtual void MiniGameFinished(string miniGameID,
                                         bool skipped = false) { }

    public virtual void AchievementEarned(string achievementID) { }

    public virtual void TellAFriendTapped() { }

    public enum IAPAction
    {
        BuyButtonTap,
        AlreadyPurchsedBtnTap,
        LeterBtnTap,
        CloseBtnTap
    }
    public virtual void IAPButonTapped(IAPAction action) {}
    public virtual void GameCompleted() {}
    //#lib-usage-finish

    public virtual void ProfileChanged(Profile newProfile) {}

    ///@param buttonName -  should be 'Map', '2Player' and other values defind in
    ///mm2_main_menu_btn_id string table. MainMenu must call
    ///Publisher.reporter.MainMenuButtonClicked( MM2BtnId.XXX );
    public virtual void MainMenuButtonClicked( string buttonName ) {}

    public virtual void MovieWatched(string movienName, bool skipped) {}

    /// Calls when user bought IAP through purchasing mechanics of platform,
    /// for example through AppStore, Google Play, Amazon AppStore.
    /// Use it also to report the price (in USD) if it was a promo event
    /// for biometric (not Report!!!) purposes.
    public virtual void InAppPurchased( string id, float price = -1f ) {}

    ///Callse when user purchase the whole content of the app
    public virtual void FullContentUnlocked() {}
}
