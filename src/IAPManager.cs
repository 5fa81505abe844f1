/*
 * Starts a store purchase for one of eight product identifiers. When the store calls back with
 * that product as paid, it grants the product through the LevelManager given to SetMainClass.
 * SetMainClass must run before any paid callback, since ProcessPurchase uses that reference.
 */
using AppStore;

public class IAPManager
{
    private const string NoAds = "no_ads";
    private const string Hint1 = "hint_1";
    private const string Hint2 = "hint_2";
    private const string Hint3 = "hint_3";
    private const string Cheat1 = "cheat_1";
    private const string Cheat2 = "cheat_2";
    private const string Cheat3 = "cheat_3";
    private const string Everything = "everything";

    private LevelManager _lm;

    public void SetMainClass(LevelManager lm)
    {
        _lm = lm;
    }

    public void Buy_No_Ads() { BuyProductId(NoAds); }
    public void Buy_Hint_1() { BuyProductId(Hint1); }
    public void Buy_Hint_2() { BuyProductId(Hint2); }
    public void Buy_Hint_3() { BuyProductId(Hint3); }
    public void Buy_Cheat_1() { BuyProductId(Cheat1); }
    public void Buy_Cheat_2() { BuyProductId(Cheat2); }
    public void Buy_Cheat_3() { BuyProductId(Cheat3); }
    public void Buy_Everything() { BuyProductId(Everything); }

    private void BuyProductId(string productId)
    {
        // ProcessPurchase is passed as the callback, so whether and when anything is granted is up
        // to the store.
        Store.Purchase(productId, ProcessPurchase);
    }

    /// <summary>
    /// Runs only for a paid product. The packs give 5, 10 and 20 hints or cheats.
    /// </summary>
    private void ProcessPurchase(string productId)
    {
        // An identifier that matches none of the eight cases grants nothing.
        switch (productId)
        {
            case NoAds: _lm.SetNoAds(); break;
            case Hint1: _lm.BoughtHints(5); break;
            case Hint2: _lm.BoughtHints(10); break;
            case Hint3: _lm.BoughtHints(20); break;
            case Cheat1: _lm.BoughtCheats(5); break;
            case Cheat2: _lm.BoughtCheats(10); break;
            case Cheat3: _lm.BoughtCheats(20); break;
            case Everything: _lm.SetUnlimited(); break;
        }
    }
}
