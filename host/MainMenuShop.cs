// Scene "mainmenu", continued: the top bar, the fuel dialog, the store, the inventory with its case
// opening, and the case wheel with its two strips of pieces.
using System;
using UnityEngine;
using UnityEngine.UI;
using static Kit;

static partial class MainMenu
{
    /// <summary>
    /// Attaches an InventoryController and gives it three icon arrays, one icon per index. Each
    /// index is cast to its enum, so the art name is the enum value's name, and the array position
    /// matches (int) of that value.
    /// </summary>
    internal static void Inventory()
    {
        var inventory = Obj("InventoryController").AddComponent<InventoryController>();
        inventory.caseIcons = Many(4, i => Art("case_" + (CaseTypes)i));
        inventory.caseSmallIcons = Many(4, i => Art("case_small_" + (CaseTypes)i));
        // The card icon count follows the size of CardTypes, so a new card type gets an icon here.
        // The names line up only while the enum's values run from zero without gaps.
        inventory.cardIcons = Many(Enum.GetValues(typeof(CardTypes)).Length, i => Art("card_" + (CardTypes)i));
    }

    /// <summary>
    /// Builds the top bar under the canvas and returns its controller. Every label and button sits
    /// under one container object that the controller keeps.
    /// </summary>
    static TopMenuController TopMenu(GameObject canvas)
    {
        var go = Obj("TopMenu", canvas);
        var top = go.AddComponent<TopMenuController>();
        top.containerGO = Obj("container", go);
        top.nameLabel = Label(top.containerGO, "name");
        top.coinsLabel = Label(top.containerGO, "coins");
        top.goldsLabel = Label(top.containerGO, "golds");
        top.ticketsLabel = Label(top.containerGO, "tickets");
        top.fuelsLabel = Label(top.containerGO, "fuels");
        top.levelLabel = Label(top.containerGO, "level");
        top.levelBar = Picture(top.containerGO, "levelBar");
        top.vipLevelLabel = Label(top.containerGO, "vipLevel");
        // MenuController.instance is read only when the button is clicked, not while the scene is
        // built.
        top.backButtonGO = Btn(top.containerGO, "back", null, () => MenuController.instance.GoToBack(), false).gameObject;
        // Only the profile button's RectTransform is kept, and no click handler is given here.
        top.profileButton = Btn(top.containerGO, "profile").GetComponent<RectTransform>();
        Btn(top.containerGO, "fuelButton", null, top.FuelButtonClicked);
        Btn(top.containerGO, "levelButton", null, top.LevelButtonClicked);
        Btn(top.containerGO, "vipButton", null, top.VipLevelButtonClicked);
        return top;
    }

    /// <summary>
    /// Builds the fuel dialog and returns its FuelManager; its container starts with the false flag
    /// that Strip passes as its active parameter.
    /// </summary>
    internal static FuelManager Fuel(GameObject canvas)
    {
        var go = Obj("Fuel", canvas);
        var fuel = go.AddComponent<FuelManager>();
        fuel.container = Obj("container", go, false);
        fuel.carName = Label(fuel.container, "carName");
        fuel.currentFuel = Label(fuel.container, "currentFuel");
        // FULL is the only label with fixed text; the others start empty for the manager to fill.
        fuel.fuelFull = Label(fuel.container, "full", "FULL");
        fuel.counterLabel = Label(fuel.container, "counter");
        fuel.priceLabel = Label(fuel.container, "price");
        fuel.fuelBarFg = Picture(fuel.container, "barFg");
        fuel.fuelBarMg = Picture(fuel.container, "barMg");
        // The plus, minus and fill buttons are kept on the manager, while the close button is not
        // stored.
        fuel.plusButton = Btn(fuel.container, "plus", "+", fuel.PlusButtonClicked);
        fuel.minusButton = Btn(fuel.container, "minus", "-", fuel.MinusButtonClicked);
        fuel.fullWithCoinButton = Btn(fuel.container, "fill", "FILL", fuel.FullWithCoin);
        Btn(fuel.container, "close", null, fuel.CloseButtonClicked);
        return fuel;
    }

    /// <summary>A card as the store, inventory and case opening show it: Name, Type, Icon, Class and six Stars.</summary>
    static GameObject CardPrefab(string name, bool count, bool back)
    {
        // The card is made with Engine.NewAsset, the call the other prefabs here use, rather than
        // Obj.
        var card = UnityEngine.StandIn.Engine.NewAsset(name);
        card.AddComponent<Image>();
        card.AddComponent<Button>();
        Label(card, "Name");
        Label(card, "Type");
        // The count sits one level down, as Count/value; only the inventory card asks for it.
        if (count) Label(Obj("Count", card), "value");
        Picture(card, "Icon");
        Picture(card, "Class");
        if (back) Picture(card, "Back");
        var stars = Obj("Stars", card);
        // Star names are 1-based, star1 to star6, and lower case, unlike the Star1 to Star6 that
        // Showroom.Stars makes.
        for (int i = 1; i <= 6; i++) Picture(stars, "star" + i);
        return card;
    }

    /// <summary>
    /// Builds the store with the same false flag, with four tab buttons, a panel per tab, a case
    /// info panel and a card prefab.
    /// </summary>
    internal static void Store(GameObject canvas)
    {
        var go = Obj("Store", canvas, false);
        var store = go.AddComponent<ShopManager>();
        store.Tabs = Obj("Tabs", go);
        // Each lambda captures its own parameter i, so tab i calls TabButtonClicked(i). The button
        // text is the enum name in upper case.
        store.TabButtons = Many(4, i => Btn(store.Tabs, ((StoreTypes)i).ToString(), ((StoreTypes)i).ToString().ToUpper(), () => store.TabButtonClicked(i)).gameObject);
        store.VIPLevel = Obj("VIPLevel", go);
        Label(store.VIPLevel, "label", "VIP");
        store.GoldPackagesTab = Obj("GoldPackages", go);
        Label(store.GoldPackagesTab, "title", "GOLD");
        // The foreach variable is new on each pass, so each BUY button sends its own SKU. These
        // SKUs are the ones StorePacks lists as gold packs.
        foreach (var sku in new[] { "gold_pack_small", "gold_pack_large" }) Btn(store.GoldPackagesTab, sku, "BUY", () => store.PackButtonOnClick(sku));
        store.CagesTab = Obj("Cases", go);
        Label(store.CagesTab, "title", "CASES");
        // Prices are indexed by case type 0 to 3 and shown with the current culture's group
        // separators, e.g. 10000 as "10,000" in English.
        store.casePrices = new[] { 1000, 2500, 5000, 10000 };
        for (int i = 0; i < 4; i++)
        {
            // The for variable is shared by all passes. Without this copy, every buy and info
            // click would pass 4, which lies past the end of casePrices.
            int type = i;
            var item = Obj(((CaseTypes)i).ToString(), store.CagesTab);
            Btn(item, "buy", store.casePrices[i].ToString("N0"), () => store.CaseButtonOnClick(type));
            Btn(item, "info", "?", () => store.ShowCaseCards(type));
        }
        store.SpecialTab = Obj("Packages", go);
        Label(store.SpecialTab, "title", "SPECIAL PACKAGES");
        // This id matches the ticket pack that StorePacks defines.
        Btn(store.SpecialTab, "ticket_pack_small", "BUY", () => store.PackButtonOnClick("ticket_pack_small"));
        store.BlackMarketTab = Obj("BlackMarket", go);
        Label(store.BlackMarketTab, "title", "BLACK MARKET");
        // The case info panel is created with the false flag and has its own close button wired to
        // CloseCaseInfo.
        store.CaseInfo = Obj("CaseInfo", go, false);
        store.SelectedCaseInfo = Obj("selected", store.CaseInfo);
        Picture(store.SelectedCaseInfo, "cardIcon");
        Label(store.SelectedCaseInfo, "cardName");
        Label(store.SelectedCaseInfo, "cardDesc");
        store.SelectedCaseCardsContainer = Obj("cards", store.CaseInfo);
        Btn(store.CaseInfo, "close", null, store.CloseCaseInfo);
        // Store cards ask for neither a count nor a back.
        store.CardPrefab = CardPrefab("StoreCard", false, false);
        Btn(go, "close", null, store.Hide);
    }

    /// <summary>
    /// Sets the store's catalogue on the application controller: two gold packs and one ticket
    /// pack, with prices kept as strings.
    /// </summary>
    static void StorePacks(ApplicationController app)
    {
        app.storedata = new StoreData {
            goldPacks = new System.Collections.Generic.List<GoldPackData> {
                new GoldPackData { sku = "gold_pack_small", golds = 100, price = "0.99" },
                new GoldPackData { sku = "gold_pack_large", golds = 600, price = "4.99" },
            },
            ticketPacks = new System.Collections.Generic.List<TicketPackData> { new TicketPackData { id = "ticket_pack_small", ticket = 20, price = "0.99" } },
        };
    }

    /// <summary>
    /// The case opening screen is built first because the inventory manager needs a reference to
    /// it.
    /// </summary>
    static void InventoryScreens(GameObject canvas)
    {
        var opening = Obj("CaseOpening", canvas, false).AddComponent<CaseOpeningManager>();
        opening.Case = Obj("Case", opening.gameObject);
        Picture(opening.Case, "box");
        Label(opening.Case, "title");
        opening.CaseInbox = Obj("CaseInbox", opening.gameObject);
        opening.CardsContainer = Obj("Cards", opening.CaseInbox);
        opening.CardPrefab = CardPrefab("PrizeCard", false, true);
        opening.Close = Btn(opening.gameObject, "Close", "CLOSE", opening.CloseButtonOnClick).gameObject;
        // OPEN NEW is given no click handler here, unlike Close and OPEN ALL.
        opening.OpenNew = Btn(opening.gameObject, "OpenNew", "OPEN NEW").gameObject;
        opening.OpenAll = Btn(opening.gameObject, "OpenAll", "OPEN ALL", opening.OpenAllCards).gameObject;

        var go = Obj("Inventory", canvas, false);
        var inventory = go.AddComponent<InventoryManager>();
        inventory.caseOpeningManager = opening;
        var tabs = Obj("Tabs", go);
        // There is one tab per InventoryItemType value, and each lambda passes its own index to
        // FilterInventory.
        inventory.InventoryTabsButtons = Many(Enum.GetValues(typeof(InventoryItemType)).Length,
            i => Btn(tabs, ((InventoryItemType)i).ToString(), null, () => inventory.FilterInventory(i)).gameObject);
        inventory.Container = Obj("Container", go);
        inventory.InventoryCardPrefab = CardPrefab("InventoryCard", true, false);
        // The case prefab has only an Image, a name, a type and an icon, with no Button and no
        // stars.
        inventory.InventoryCasePrefab = UnityEngine.StandIn.Engine.NewAsset("InventoryCase");
        inventory.InventoryCasePrefab.AddComponent<Image>();
        Label(inventory.InventoryCasePrefab, "Name");
        Label(inventory.InventoryCasePrefab, "Type");
        Picture(inventory.InventoryCasePrefab, "Icon");
        Btn(go, "close", null, inventory.Hide);
    }

    /// <summary>
    /// The distance between the centres of neighbouring pieces on a strip, which is also each
    /// piece's collider width.
    /// </summary>
    const float pieceWidth = 246.3f;

    static void Wheel(GameObject canvas)
    {
        var go = Obj("Wheel", canvas);
        var wheel = go.AddComponent<CaseController>();
        wheel.container = Obj("container", go, false);
        // The chances add up to 100 in both sets: 40 + 30 + 20 + 10 for standard, and 40 + 30 + 30
        // for premium.
        wheel.standartPieceDatas = new[] {
            Piece(CardTypes.ENGINE, CasePieceFrequency.Uncommon, 40), Piece(CardTypes.GEARBOX, CasePieceFrequency.Uncommon, 30),
            Piece(CardTypes.NITRO, CasePieceFrequency.Uncommon, 20), Piece(CardTypes.BLUEPRINT, CasePieceFrequency.Epic, 10),
        };
        wheel.premiumPieceDatas = new[] {
            Piece(CardTypes.TIRE, CasePieceFrequency.Uncommon, 40), Piece(CardTypes.ECU, CasePieceFrequency.Uncommon, 30),
            Piece(CardTypes.BLUEPRINT, CasePieceFrequency.Epic, 30),
        };
        // Both strips are built the same way, but only the standard one starts with its flag set
        // to true.
        wheel.standartPieces = Strip(wheel.container, "standardPieces", wheel.standartPieceDatas, true);
        wheel.premiumPieces = Strip(wheel.container, "premiumPieces", wheel.premiumPieceDatas, false);
        // Eight pieces of 246.3 each make 1970.4, the length of one strip.
        wheel.totalLength = 8 * pieceWidth;
        // A straight line from 0 to 1, so the animation moves at an even rate.
        wheel.wheelAnimation = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        wheel.topPin = Obj("topPin", wheel.container).AddComponent<RectTransform>();
        wheel.topPin.localPosition = new Vector3(0f, 100f, 0f);
        // Unity reports 2D contacts only when one of the two colliders has a Rigidbody2D. Here the
        // thin 2 by 20 pin gets one, while the pieces' pieceWidth by 300 colliders do not.
        wheel.topPin.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2f, 20f);
        wheel.topPin.gameObject.AddComponent<Rigidbody2D>();
        wheel.bottomPin = Obj("bottomPin", wheel.container).AddComponent<RectTransform>();
        wheel.fadeSprite = Picture(wheel.container, "fade");
        wheel.wheelAnimator = Obj("wheel", wheel.container).AddComponent<Animator>();
        // One pass per case kind builds a timer balloon, a FREE collect balloon and a buy button
        // with a price label. The if/else stores each of them in the fields for its kind.
        foreach (var kind in new[] { "standard", "premium" })
        {
            var timer = Obj(kind + "TimerBalloon", wheel.container);
            var collect = Obj(kind + "CollectBalloon", wheel.container);
            Label(collect, "label", "FREE");
            var time = Label(timer, "time");
            // The cast gives the conditional operator a delegate type that the other method group
            // converts to.
            var price = Label(Btn(wheel.container, kind, null, kind == "standard" ? (Action)wheel.buttonStandartCaseClicked : wheel.buttonPremiumCaseClicked).gameObject, "price");
            if (kind == "standard") { wheel.standardCaseTimerBalloon = timer; wheel.standardCaseCollectBalloon = collect; wheel.standardCaseTimeLabel = time; wheel.standardCasePriceLabel = price; }
            else { wheel.premiumCaseTimerBalloon = timer; wheel.premiumCaseCollectBalloon = collect; wheel.premiumCaseTimeLabel = time; wheel.premiumCasePriceLabel = price; }
        }
        // The three effect objects are made with the false flag and then fetched by name. The
        // names in the array and in the Find calls must stay identical, or Find returns null and
        // .gameObject throws.
        foreach (var rain in new[] { "coinRain3Seconds", "coinRain7Seconds", "confettiRain2Seconds" }) Obj(rain, wheel.container, false);
        wheel.coinRain3Seconds = wheel.container.transform.Find("coinRain3Seconds").gameObject;
        wheel.coinRain7Seconds = wheel.container.transform.Find("coinRain7Seconds").gameObject;
        wheel.confettiRain2Seconds = wheel.container.transform.Find("confettiRain2Seconds").gameObject;
        Btn(wheel.container, "back", null, wheel.buttonBackClicked);
    }

    static CasePieceData Piece(CardTypes type, CasePieceFrequency frequency, int chance)
    {
        // Makes a new data object each time, so no two pieces share one.
        return new CasePieceData { type = type, frequency = frequency, chance = chance };
    }

    /// <summary>Eight pieces a strip, the datas in turn, each as wide as the step between them; the first starts at the pin,
    /// so one is under the pin at every stop that the wheel chooses.</summary>
    static RectTransform Strip(GameObject container, string name, CasePieceData[] datas, bool active)
    {
        // Piece i has its centre at (i + 0.5) * 246.3: piece1 at 123.15 and piece8 at 1847.25, so
        // together the pieces cover 0 to 1970.4.
        var strip = Obj(name, container, active).AddComponent<RectTransform>();
        for (int i = 0; i < 8; i++)
        {
            var go = Obj("piece" + (i + 1), strip.gameObject);
            go.AddComponent<RectTransform>().localPosition = new Vector3((i + 0.5f) * pieceWidth, 0f, 0f);
            go.AddComponent<BoxCollider2D>().size = new Vector2(pieceWidth, 300f);
            var piece = go.AddComponent<CasePiece>();
            // The datas repeat by i % datas.Length. The four standard datas appear twice, and the
            // three premium ones give TIRE, ECU, BLUEPRINT, TIRE, ECU, BLUEPRINT, TIRE, ECU. An
            // empty array throws DivideByZeroException.
            var d = datas[i % datas.Length];
            // Each piece gets its own copy rather than the array's shared entry.
            piece.data = Piece(d.type, d.frequency, d.chance);
            var stars = Obj("stars", go);
            piece.stars = Many(6, s => Picture(stars, "star" + (s + 1)));
        }
        return strip;
    }
}
