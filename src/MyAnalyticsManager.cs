/*
 * Keeps the analytics player and local queues of hint uses, purchases, level starts and solves,
 * and shop openings, each stored as JSON under Application.persistentDataPath, and passes them to
 * MyAnalyticsWebManager. Each recording path writes the record to disk before sending it, so it
 * stays stored until a matching remove call deletes it, and sendNotSentRecords resends whatever
 * remains. Start loads or creates the player. Most other calls assume the player, GameManager and
 * the web manager already exist. Hint uses and purchases are reread from disk on every property
 * read, while the level and shop lists are loaded when first needed and reloaded by some calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;

public class MyAnalyticsManager : MonoBehaviour {

    public static bool isEconomyInitialized;

    public static MyAnalyticsManager instance;

    /// <summary>
    /// Count of error reports sent this session; sendErrorReport stops sending after two.
    /// </summary>
    private int errorsSent;

    private MyAnalyticsPlayer player;

    private List<MyAnalyticsHintUse> hintUses;
    private List<MyAnalyticsPurchase> purchases;
    private LevelsAnalytics levelsAnalyticsList;

    private List<MyAnalyticsShopOpened> shopOpeneds;

    [System.Serializable]
    private class HintUsesFile
    {
        public List<MyAnalyticsHintUse> items;
    }

    [System.Serializable]
    private class PurchasesFile
    {
        public List<MyAnalyticsPurchase> items;
    }

    [System.Serializable]
    private class ShopOpenedsFile
    {
        public List<MyAnalyticsShopOpened> items;
    }


    /// <summary>
    /// Keeps the first instance alive across scene loads and destroys any later duplicate, so
    /// instance always refers to a single object.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Loads or creates the player, then resets the error-report cap.
    /// </summary>
    void Start()
    {
        initializeAnalytics();
        errorsSent=0;
    }

    void initializeAnalytics()
    {
        // Advances the shared progress bar before the player is loaded. A ProgressbarScript must
        // be in the scene, because FindObjectOfType returns null otherwise and the call throws.
        FindObjectOfType<ProgressbarScript>().setProgress(6,false);
        loadPlayer ();
    }

    public void setInviteCode(string code)
    {
        PlayerPrefs.SetString("inviteCode2",code);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Returns the stored invite code, or a fixed fallback string when nothing has been saved under
    /// this PlayerPrefs key.
    /// </summary>
    public string getInviteCode()
    {
        return PlayerPrefs.GetString("inviteCode2","local954");
    }

    public MyAnalyticsPlayer Player
    {
        get{
            return player;
        }
        // Setting the player refreshes its coin count from the store (0 when GameManager is
        // absent) and writes it to disk. The value must not be null.
        set{

            player=value;
            if(GameManager.instance==null)
            {
                player.coins=0;
            }
            else
            {
                player.coins=GameManager.instance.getStoreInstance().getCoinsAmount();
            }

            savePlayer();
        }
    }

    /// <summary>
    /// Sends the coin balance, device info, pack, level counter and level code to the server. Pack
    /// and level counter go without the +1 that the record classes add. Nothing is sent while a
    /// DAILY level is being played.
    /// </summary>
    public void updatePlayerCoins()
    {
        if(GameManager.instance.getPlayingLevelType()==LevelType.DAILY)
        {
            return;
        }
        MyAnalyticsWebManager.instance.updatePlayerCoinsInServer(Player.id,GameManager.instance.getStoreInstance().getCoinsAmount(),SystemInfo.deviceName,SystemInfo.deviceModel,GameManager.instance.getCurrentPack(),GameManager.instance.getCurrentLevelCounter(),GameManager.instance.getCurrentLevelCode());
    }


    private void savePlayer()
    {
        File.WriteAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsPlayer.json",JsonUtility.ToJson(player));
    }

    /// <summary>
    /// A saved player whose id starts with "local" is registered again through
    /// createNewPlayer(true). A saved player with any other id goes straight to economy setup. With
    /// no file, createNewPlayer(false) runs.
    /// </summary>
    private void loadPlayer()
    {
        if(File.Exists(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsPlayer.json"))
        {
            player=JsonUtility.FromJson<MyAnalyticsPlayer>(File.ReadAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsPlayer.json"));

            if(player.id.StartsWith("local"))
            {
                createNewPlayer(true);
            }
            else
            {
                EconomyInitializer.instance.initializeEconomy();
            }


        }
        else
        {
            createNewPlayer(false);
        }
    }

     public void setPlayerFirebaseToken(string token)
    {
        MyAnalyticsWebManager.instance.setPlayerFirebaseTokenInServer(token,player.id);

    }

    /// <summary>
    /// Every read reloads the list from disk and replaces the in-memory list; every write saves the
    /// list.
    /// </summary>
    public List<MyAnalyticsHintUse> HintUses{
        get{
            loadHintUses();
            return hintUses;
        }
        set{
            hintUses=value;
            saveHintUses();
        }
    }

    /// <summary>
    /// The getter stores the loaded list in the field, so the local list and the field are the same
    /// object and saveHintUses writes out the added item.
    /// </summary>
    public void addHintUse(MyAnalyticsHintUse hintUse)
    {
        List<MyAnalyticsHintUse> hintUses=HintUses;
        hintUses.Add(hintUse);
        saveHintUses();
    }

    /// <summary>
    /// Remove uses MyAnalyticsHintUse.Equals, so it deletes the first stored record whose date
    /// string matches.
    /// </summary>
    public void removeHintUse(MyAnalyticsHintUse hintUse)
    {
        hintUses=HintUses;
        hintUses.Remove(hintUse);
        saveHintUses();
    }

        /// <summary>
        /// When no file exists, the setter creates an empty list and writes the file immediately.
        /// </summary>
        private void loadHintUses()
    {
        if(File.Exists(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsHintUses.json"))
        {
            HintUsesFile hintUsesToBeLoaded=JsonUtility.FromJson<HintUsesFile>(File.ReadAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsHintUses.json"));
            hintUses=hintUsesToBeLoaded.items;
        }
        else
        {
            HintUses=new List<MyAnalyticsHintUse>();
        }
    }

        private void saveHintUses()
    {
        HintUsesFile hintUsesToBeSaved=new HintUsesFile();
        hintUsesToBeSaved.items=hintUses;
        File.WriteAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsHintUses.json",JsonUtility.ToJson(hintUsesToBeSaved));
    }

    public List<MyAnalyticsPurchase> Purchases{
        get{
            loadPurchases();
            return purchases;
        }
        set{
            purchases=value;
            savePurchases();
        }
    }

    /// <summary>
    /// Same flow as addHintUse. Because it is private, purchases are only added through
    /// addPlayerPurchase.
    /// </summary>
    void addPurchase(MyAnalyticsPurchase purchase)
    {
        List<MyAnalyticsPurchase> purchases=Purchases;
        purchases.Add(purchase);
        savePurchases();
    }

    /// <summary>
    /// Matches on the purchase date string through MyAnalyticsPurchase.Equals and deletes the first
    /// match.
    /// </summary>
    public void removePurchase(MyAnalyticsPurchase purchase)
    {
        purchases=Purchases;
        purchases.Remove(purchase);
        savePurchases();
    }

        private void loadPurchases()
    {
        if(File.Exists(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsPurchases.json"))
        {
            PurchasesFile purchasesToBeLoaded=JsonUtility.FromJson<PurchasesFile>(File.ReadAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsPurchases.json"));
            purchases=purchasesToBeLoaded.items;
        }
        else
        {
            Purchases=new List<MyAnalyticsPurchase>();
        }
    }

        private void savePurchases()
    {
        PurchasesFile purchasesToBeSaved=new PurchasesFile();
        purchasesToBeSaved.items=purchases;
        File.WriteAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsPurchases.json",JsonUtility.ToJson(purchasesToBeSaved));
    }

    /// <summary>
    /// Builds a player that carries only device info and hands it to the web manager. The player
    /// field is not set here, and the flag is passed through unchanged.
    /// </summary>
    private void createNewPlayer(bool isPlayerCreatedInLocalBefore)
    {
        MyAnalyticsPlayer player =new MyAnalyticsPlayer();
        player.deviceName=SystemInfo.deviceName;
        player.deviceModel=SystemInfo.deviceModel;
        MyAnalyticsWebManager.instance.createNewPlayerInServer(isPlayerCreatedInLocalBefore,player);
    }

    /// <summary>
    /// Reports to GameAnalyticsScript, saves the record to disk and then sends it, so the record
    /// stays on disk for resending until removeHintUse deletes it.
    /// </summary>
    public void addPlayerHintUse(int hintPrice,string hintType)
    {
        GameAnalyticsScript.instance.addHintUse(hintType);
        MyAnalyticsHintUse hintUse =new MyAnalyticsHintUse(hintPrice,hintType);
        addHintUse(hintUse);
        MyAnalyticsWebManager.instance.sendHintUseToServer(hintUse);
    }

    /// <summary>
    /// Resends every stored hint use after stamping it with the current player id. The stamped ids
    /// are not written back to disk here. A loaded player is required.
    /// </summary>
    public void sendNotSentHintUsesToServer()
    {
        List<MyAnalyticsHintUse> list=HintUses;
        foreach(MyAnalyticsHintUse hintUse in list)
        {
            hintUse.userId=player.id;
            MyAnalyticsWebManager.instance.sendHintUseToServer(hintUse);
        }
    }


    public void addPlayerPurchase(string itemId,int price,string token,string shopOrHintpackName)
    {
        MyAnalyticsPurchase playerPurchase =new MyAnalyticsPurchase(itemId,price,token,shopOrHintpackName);
        addPurchase(playerPurchase);
        MyAnalyticsWebManager.instance.sendPurchaseToServer(playerPurchase);
    }

    /// <summary>
    /// Same as the hint-use resend: each stored purchase gets the current player id and is sent
    /// again.
    /// </summary>
    public void sendNotSentPurchasesToServer()
    {
        List<MyAnalyticsPurchase> list=Purchases;
        foreach(MyAnalyticsPurchase purchase in list)
        {
            purchase.userId=player.id;
            MyAnalyticsWebManager.instance.sendPurchaseToServer(purchase);
        }
    }

    /// <summary>
    /// Nothing is sent when there is no web manager. With no player, the report goes out labelled
    /// "null id" and is not counted against the cap. Otherwise a report is sent only when the id
    /// parses as a nonzero int, at most two per session: errorsSent values 0 and 1 pass, and 2
    /// stops. An id starting with "local" fails the parse, so such reports are never sent or
    /// counted.
    /// </summary>
    public void sendErrorReport(string text)
    {
        if(MyAnalyticsWebManager.instance==null)
        {
            return;
        }

        if(player==null)
        {
            MyAnalyticsWebManager.instance.sendErrorReportToServer(text,"null id");
            return;
        }

        if(errorsSent>1)
        {
            return;
        }

        int numericId;
        bool isId =int.TryParse(player.id,out numericId);
       
        if(isId && numericId!=0)
        {
            errorsSent+=1;
            MyAnalyticsWebManager.instance.sendErrorReportToServer(text,player.id);
        }
        
    }


    /// <summary>
    /// Unlike sendErrorReport, this method and sendIABProblemReport have no cap and need a loaded
    /// player.
    /// </summary>
    public void sendHackReport(string text)
    {
        MyAnalyticsWebManager.instance.sendErrorReportToServer(text,player.id);
    }

        public void sendIABProblemReport(string text)
    {
        MyAnalyticsWebManager.instance.sendErrorReportToServer(text,player.id);
    }

        public void checkForForceUpdate()
    {
        MyAnalyticsWebManager.instance.sendCheckForForceUpdate(Constants.marketName);

    }

    /// <summary>
    /// When the file is missing, this yields empty lists that are not written until the next save.
    /// </summary>
    private void loadLevelAnalytics()
    {
        if(File.Exists(Application.persistentDataPath+Path.DirectorySeparatorChar+"levelsAnalytics.json"))
        {
            levelsAnalyticsList=JsonUtility.FromJson<LevelsAnalytics>(File.ReadAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"levelsAnalytics.json"));
        }
        else
        {
            levelsAnalyticsList=new LevelsAnalytics();
        }

    }

    private void saveLevelAnalytics()
    {
        File.WriteAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"levelsAnalytics.json",JsonUtility.ToJson(levelsAnalyticsList));
    }

    /// <summary>
    /// Reloads from disk first, then removes only the first occurrence, so a level started twice
    /// needs two calls; for example, [5, 5, 7] becomes [5, 7].
    /// </summary>
    public void removeTimesStarted(int levelCode)
    {
        loadLevelAnalytics();
        levelsAnalyticsList.levelsCodeStarted.Remove(levelCode);
        saveLevelAnalytics();
    }



    /// <summary>
    /// Loads the lists only on first use, appends the current level code, saves, and then sends
    /// with the started URL. The code stays stored until removeTimesStarted deletes it.
    /// </summary>
    public void addLevelTimesStarted()
    {
        if(levelsAnalyticsList==null)
        {
            loadLevelAnalytics();
        }
        levelsAnalyticsList.levelsCodeStarted.Add(GameManager.instance.getCurrentLevelCode());
        saveLevelAnalytics();
        MyAnalyticsWebManager.instance.sendLevelsTimesStartedOrSolved(GameManager.instance.getCurrentLevelCode(),Constants.addLevelStardedURL);
    }

        /// <summary>
        /// Same as removeTimesStarted, but for the solved list.
        /// </summary>
        public void removeTimesSolved(int levelCode)
    {
        loadLevelAnalytics();
        levelsAnalyticsList.levelsCodeSolved.Remove(levelCode);
        saveLevelAnalytics();
    }


    public void addLevelTimesSolved()
    {
        if(levelsAnalyticsList==null)
        {
            loadLevelAnalytics();
        }
        levelsAnalyticsList.levelsCodeSolved.Add(GameManager.instance.getCurrentLevelCode());
        saveLevelAnalytics();
        MyAnalyticsWebManager.instance.sendLevelsTimesStartedOrSolved(GameManager.instance.getCurrentLevelCode(),Constants.addLevelSolvedURL);
    }

    /// <summary>
    /// Reloads both lists and resends each stored code, started codes before solved ones. A
    /// duplicated code is sent once for each entry.
    /// </summary>
    private void sendNotSentLevelsAnalytics()
    {
        loadLevelAnalytics();
        foreach(int t in levelsAnalyticsList.levelsCodeStarted)
        {
            MyAnalyticsWebManager.instance.sendLevelsTimesStartedOrSolved(t,Constants.addLevelStardedURL);
        }
        foreach(int t in levelsAnalyticsList.levelsCodeSolved)
        {
            MyAnalyticsWebManager.instance.sendLevelsTimesStartedOrSolved(t,Constants.addLevelSolvedURL);

        }
    }

    /// <summary>
    /// Resends every record kept from earlier runs; called once the player is loaded or created.
    /// </summary>
    public void sendNotSentRecords()
    {
        sendNotSentHintUsesToServer();
        sendNotSentPurchasesToServer();
        sendNotSentLevelsAnalytics();
        sendNotSentShopOpeneds();
    }

    /// <summary>
    /// Sends a fixed fallback id when no player is loaded yet.
    /// </summary>
    public void checkPurchaseToken(string token,int price,int amount,string resourceItemType,string itemId)
    {
        string id="11";
        if(Player!=null)
        {
            id=Player.id;
        }
        MyAnalyticsWebManager.instance.sendCheckPurchaseToken(token,price,amount,resourceItemType,itemId,id);
    }

    /// <summary>
    /// Overload that sends no player id.
    /// </summary>
    public void checkPurchaseToken(string token,int price,string itemId)
    {
        MyAnalyticsWebManager.instance.sendCheckPurchaseToken(token,price,itemId);
    }

    /////////////////////////////shop opened//////////////////////////////
    private void loadShopOpeneds()
    {
        // When the file is missing, an empty list is created and written to disk right away.
        if(File.Exists(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsShopOpeneds.json"))
        {
            ShopOpenedsFile shopOpenedsToBeLoaded=JsonUtility.FromJson<ShopOpenedsFile>(File.ReadAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsShopOpeneds.json"));
            shopOpeneds=shopOpenedsToBeLoaded.items;
        }
        else
        {
            shopOpeneds=new List<MyAnalyticsShopOpened>();
            saveShopOpeneds();
        }
    
    }

    private void saveShopOpeneds()
    {
        ShopOpenedsFile shopOpenedsToBeSaved=new ShopOpenedsFile();
        shopOpenedsToBeSaved.items=shopOpeneds;
        File.WriteAllText(Application.persistentDataPath+Path.DirectorySeparatorChar+"myAnalyticsShopOpeneds.json",JsonUtility.ToJson(shopOpenedsToBeSaved));
    }

    /// <summary>
    /// Pack and level are made 1-based. When both equal 1, the position comes from LastLevelManager
    /// instead and is incremented the same way; for example, a last pack of 2 and level of 4 give p
    /// 3 and l 5. A loaded player is required.
    /// </summary>
    public void shopOpened(string openedFrom)
    {
        int p=GameManager.instance.getCurrentPack()+1;
        int l=GameManager.instance.getCurrentLevelCounter()+1;
        if(p==1 && l==1)
        {
            LastLevelManager.instance.getLastPackPlayed(out p,out l);
            p++;
            l++;
        }
        MyAnalyticsShopOpened so=new MyAnalyticsShopOpened(player.id,p,l,Application.version,GameManager.instance.getStoreInstance().getCoinsAmount(),openedFrom);
        addShopOpened(so);
    }

    /// <summary>
    /// Loads the list on first use, saves the event, and then sends it, so the event stays stored
    /// until removeShopOpened deletes it.
    /// </summary>
    public void addShopOpened(MyAnalyticsShopOpened shopOpened)
    {
        if(shopOpeneds==null)
        {
            loadShopOpeneds();
        }
        shopOpeneds.Add(shopOpened);
        saveShopOpeneds();
        MyAnalyticsWebManager.instance.increaseShopOpened(shopOpened);
    }

    /// <summary>
    /// Does nothing until the list has been loaded. Otherwise it removes the first event with the
    /// same random id and saves the list.
    /// </summary>
    public void removeShopOpened(MyAnalyticsShopOpened shopOpened)
    {
        if(shopOpeneds==null)
        {
            return;
        }
        shopOpeneds.Remove(shopOpened);
        saveShopOpeneds();
    }

    /// <summary>
    /// Reloads the list from disk and resends every stored event.
    /// </summary>
    private void sendNotSentShopOpeneds()
    {
        loadShopOpeneds();
        foreach(MyAnalyticsShopOpened so in shopOpeneds)
        {
            MyAnalyticsWebManager.instance.increaseShopOpened(so);
        }
    }

}
