// The game scenes, built as their scene files would hold them: a Canvas root holding the game root,
// which is named after the scene. Art is blank placeholders named after what they show.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    static partial class GameScenes
    {
        /// <summary>The Canvas root and the active game root named after the scene.</summary>
        static GameObject Root(string scene)
        {
            // The Canvas object has no parent, so it is a scene root, and the game root named
            // after the scene is its only child here.
            GameObject canvas = Ui.Obj("Canvas", null);
            canvas.AddComponent<Canvas>();
            return Ui.Obj(scene, canvas.transform);
        }

        /// <summary>A scroll list: the object, its viewport (child 0) and content (child 0 of that).</summary>
        static GameObject List(string name, Transform parent)
        {
            GameObject list = Ui.Obj(name, parent);
            // The inner call makes Viewport the list's first child and Content the Viewport's
            // first child, which gives them the child-0 indexes the summary states; any child
            // added to the list earlier would shift them.
            Ui.Obj("Content", Ui.Obj("Viewport", list.transform).transform);
            return list;
        }

        /// <summary>A calendar: its popup (child 0, hidden), the date, and buttons for the day before and after.</summary>
        static CalendarController Calendar(string name, Transform parent)
        {
            GameObject go = Ui.Obj(name, parent);
            // Made before anything else so it is child 0; the false argument leaves it hidden.
            Ui.Obj("Popup", go.transform, false);
            CalendarController calendar = go.AddComponent<CalendarController>();
            calendar.dateTxt = Ui.Label("Date", go.transform);
            // The calendar's methods are named as strings, so renaming PreviousDay or NextDay is
            // not caught by the compiler.
            Ui.Btn("PreviousDay", go.transform, "<").onClick.AddPersistentListener(calendar, "PreviousDay");
            Ui.Btn("NextDay", go.transform, ">").onClick.AddPersistentListener(calendar, "NextDay");
            return calendar;
        }

        /// <summary>A prefab row with a component whose Text fields are children named after them.</summary>
        static GameObject Row<T>(string name) where T : MonoBehaviour
        {
            GameObject row = Player.Prefab(name);
            T item = row.AddComponent<T>();
            // Only public fields declared exactly as Text match; each gets a label named after the
            // field as written, so a field dateTxt gets a child dateTxt.
            foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(Text)))
                f.SetValue(item, Ui.Label(f.Name, row.transform));
            return row;
        }

        /// <summary>Chips: each a Button with an Image and the chip component, values given.</summary>
        static TChip[] Chips<TChip>(Transform parent, int[] values) where TChip : MonoBehaviour
        {
            var chips = new TChip[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                // A value of 50 gives a button Chip50 with the text 50 and the art chip_50.
                Button b = Ui.Btn("Chip" + values[i], parent, values[i].ToString());
                b.image.sprite = Ui.Art("chip_" + values[i]);
                chips[i] = b.gameObject.AddComponent<TChip>();
                // Unlike Set, this lookup has no null check: a chip type without a public
                // chipValue field makes GetField return null and this line throw, and the field
                // must accept an int.
                typeof(TChip).GetField("chipValue").SetValue(chips[i], values[i]);
            }
            return chips;
        }

        /// <summary>
        /// Chips are created and stored in this order, smallest first.
        /// </summary>
        static readonly int[] ChipValues = { 1, 5, 10, 50, 100, 500 };

        /// <summary>The chip bar: the controller with its chips and highlight.</summary>
        static TController BetChips<TController, TChip>(Transform parent) where TController : MonoBehaviour where TChip : MonoBehaviour
        {
            TController chips = Ui.Add<TController>("BetChips", parent);
            // Set skips fields the controller doesn't declare, so a controller without betChips or
            // chipHighlight still builds, with that field left unset.
            Set(chips, "betChips", Chips<TChip>(chips.transform, ChipValues));
            Set(chips, "chipHighlight", Ui.Obj("ChipHighlight", chips.transform).transform);
            return chips;
        }

        /// <summary>The hidden win dialog with a child text for each of its Text fields.</summary>
        static T WinDialog<T>(Transform parent) where T : MonoBehaviour
        {
            // The false argument leaves the dialog hidden, as the summary says.
            T win = Ui.Add<T>("WinDialog", parent, false);
            foreach (var f in typeof(T).GetFields().Where(f => f.FieldType == typeof(Text)))
                f.SetValue(win, Ui.Label(char.ToUpper(f.Name[0]) + f.Name.Substring(1), win.transform));
            return win;
        }

        static List<AnimationCurve> SpinCurve()
        {
            // The curve reaches 0.9 at time 0.7 and 1 at time 1, so the last 30% of the time
            // covers only the last tenth of the value. A new list and curve are made on each call,
            // so no two rings share one.
            return new List<AnimationCurve> { new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.7f, 0.9f), new Keyframe(1, 1)) };
        }

        /// <summary>A wheel ring: segments in the order given, each digit mapped to its segment.</summary>
        static T Ring<T>(string name, Transform parent, int segments, float secondsPerTurn, int turns) where T : MonoBehaviour
        {
            T ring = Ui.Add<T>(name, parent);
            var t = typeof(T);
            // prize gets a List of int and gameItemNumber an int array, both 0 to segments - 1, so
            // segment i carries i; for ten segments both hold 0 to 9. A ring type without these
            // exact field names and types makes these reflection calls throw.
            t.GetField("prize").SetValue(ring, Enumerable.Range(0, segments).ToList());
            t.GetField("animationCurves").SetValue(ring, SpinCurve());
            t.GetField("gameItemNumber").SetValue(ring, Enumerable.Range(0, segments).ToArray());
            // secondsPerTurn goes to swNum and turns to randomTime, as given.
            t.GetField("swNum").SetValue(ring, secondsPerTurn);
            t.GetField("randomTime").SetValue(ring, turns);
            return ring;
        }

        /// <summary>An info panel: the component on an inactive object, its lists (fields ending in Cont),
        /// its row prefabs (given by field), a calendar per Calendar field, and tab panels with a text each.
        /// Its other fields the scene-field filler gives placeholders.</summary>
        static T InfoPanel<T>(Transform parent, string rules, params (string field, GameObject prefab)[] prefabs) where T : MonoBehaviour
        {
            T info = Ui.Add<T>("InfoPanel", parent, false);
            // The branches are tried in order, so a GameObject field ending in Cont becomes a list
            // even if its name also ends in panel. The Cont test is case-sensitive, while the
            // panel test lower-cases the name, so infoPanel and rulespanel both match.
            foreach (var f in typeof(T).GetFields())
            {
                if (f.FieldType == typeof(GameObject) && f.Name.EndsWith("Cont")) f.SetValue(info, List(f.Name, info.transform));
                else if (f.FieldType == typeof(CalendarController)) f.SetValue(info, Calendar(f.Name, info.transform));
                else if (f.FieldType == typeof(GameObject) && f.Name.ToLower().EndsWith("panel"))
                {
                    GameObject panel = Ui.Obj(f.Name, info.transform, false);
                    // Only the field named exactly rulesPanel gets the rules text; other panels
                    // stay empty.
                    if (f.Name == "rulesPanel") Ui.Label("Text", panel.transform, rules);
                    f.SetValue(info, panel);
                }
            }
            // Prefabs are assigned after the loop, so they replace anything the loop put in the
            // same field. A field name not on T makes GetField return null and this line throw.
            foreach (var p in prefabs) typeof(T).GetField(p.field).SetValue(info, p.prefab);
            return info;
        }

        /// <summary>A seat prefab: Image, Button and the seat component, with the children the code reaches by index.</summary>
        static GameObject Seat<T>(string name, params string[] children) where T : MonoBehaviour
        {
            GameObject seat = Player.Prefab(name);
            seat.AddComponent<Image>();
            seat.AddComponent<Button>();
            seat.AddComponent<T>();
            // Children are created in the order given, which fixes the indexes the seat code
            // reaches them by.
            foreach (string c in children)
            {
                // Each spec is Name:Kind. Text, Input and Animator are matched exactly, and any
                // other kind gives an Image, so Hover:Animator adds an object Hover with an
                // Animator. A spec without a colon throws, because kind[1] does not exist.
                string[] kind = c.Split(':');
                if (kind[1] == "Text") Ui.Label(kind[0], seat.transform);
                else if (kind[1] == "Input") Ui.Field(kind[0], seat.transform);
                else if (kind[1] == "Animator") Ui.Add<Animator>(kind[0], seat.transform);
                else Ui.Img(kind[0], seat.transform);
            }
            return seat;
        }

        /// <summary>An info box prefab with the texts the code finds by name.</summary>
        static GameObject InfoBox(string name, params string[] texts)
        {
            GameObject box = Player.Prefab(name);
            box.AddComponent<Image>();
            // One label per name, in order and named as given, such as NumberTxt.
            foreach (string t in texts) Ui.Label(t, box.transform);
            return box;
        }

        /// <summary>A score card of result slots, each with the children the code reaches by index:
        /// "Name:img", "Name:text" or "Name:obj", a "/" nesting one under another.</summary>
        static T ScoreCard<T>(Transform parent, int slots, params string[] children) where T : MonoBehaviour
        {
            T score = Ui.Add<T>("ScoreCard", parent);
            var objs = new Transform[slots];
            for (int i = 0; i < slots; i++)
            {
                // Each slot is a child named Result0, Result1 and so on, in slot order.
                objs[i] = Ui.Obj("Result" + i, score.transform).transform;
                foreach (string c in children)
                {
                    string[] kind = c.Split(':');
                    string[] path = kind[0].Split('/');
                    // With a slash, the first segment is a holder found by name under the slot, or
                    // made if absent, so Card/Value and then Card/Suit share one Card. Only the
                    // first and last segments are used; any middle ones are dropped.
                    Transform under = path.Length > 1 ? objs[i].Find(path[0]) ?? Ui.Obj(path[0], objs[i]).transform : objs[i];
                    string name = path[path.Length - 1];
                    // img gives an Image, text a label, and any other kind, such as obj, a plain
                    // object.
                    if (kind[1] == "img") Ui.Img(name, under);
                    else if (kind[1] == "text") Ui.Label(name, under);
                    else Ui.Obj(name, under);
                }
            }
            // Set leaves a score card without these fields as it is.
            Set(score, "gamehistoryObjs", objs);
            Set(score, "bonusImages", Ui.Arts("bonus_x", 5));
            return score;
        }

        public static void STW()
        {
            // The root carries the audio manager and the game component; every later object hangs
            // under t.
            GameObject root = Root("GameSTW");
            root.AddComponent<AudioManager_STW>();
            GameSTW game = root.AddComponent<GameSTW>();
            Transform t = root.transform;
            game.gameName = "SPIN THE WHEEL";
            game.gameTimeLimit = 90;
            game.btnEnableSprite = Ui.Art("btn_on");
            game.btnDiableSprite = Ui.Art("btn_off");

            WheelController_STW wheel = Ui.Add<WheelController_STW>("Wheel", t);
            // One ring of ten segments, one per digit 0 to 9, turning three times.
            wheel.outerWheel = Ring<Wheel_STW>("OuterWheel", wheel.transform, 10, 1f, 3);
            GameObject centre = Ui.Obj("Centre", wheel.transform);
            centre.AddComponent<Animator>();
            // centerWheel sits under Centre, and each of the two has its own Animator.
            wheel.centerWheel = Ui.Obj("CentreWheel", centre.transform);
            wheel.centerWheel.AddComponent<Animator>();
            wheel.centerWheel.AddComponent<WheelCentre_STW>();
            wheel.frame = Ui.Img("Frame", wheel.transform).gameObject;
            wheel.frame.AddComponent<Animator>();
            wheel.defaultFrame = Ui.Art("wheel_frame");
            wheel.bonusValSprite = Ui.Arts("bonus_x", 5);
            wheel.bonusValueImg = Ui.Img("BonusValue", wheel.transform);
            wheel.resultTxt = Ui.Label("Result", wheel.transform);
            wheel.highlight = Ui.Add<Highlight_STW>("Highlight", wheel.transform);
            wheel.highlight.highlightFrame = Ui.Obj("HighlightFrame", wheel.highlight.transform, false);
            game.wheelController = wheel;

            // The chip image prefab goes to the seat's chipImage, next to Chips, the seat child
            // set as its ChipContainer.
            GameObject chipImage = Player.Prefab("ChipImage");
            chipImage.AddComponent<Image>();
            GameObject seat = Player.Prefab("Seat");
            seat.AddComponent<Image>();
            seat.AddComponent<Button>();
            Button_STW seatButton = seat.AddComponent<Button_STW>();
            // Seat children in order: Number, Bet (holding Chip and Amount), Input, Chips.
            Ui.Label("Number", seat.transform);
            GameObject bet = Ui.Obj("Bet", seat.transform);
            Ui.Img("Chip", bet.transform);
            Ui.Label("Amount", bet.transform);
            Ui.Field("Input", seat.transform);
            seatButton.ChipContainer = Ui.Obj("Chips", seat.transform);
            seatButton.chipImage = chipImage;
            game.singleBetPrefab = seat;
            game.singleBtnContainer = Ui.Obj("Seats", t).transform;

            game.clearBtn = Ui.Btn("Clear", t, "Clear");
            game.repeatBtn = Ui.Btn("Repeat", t, "Repeat");
            game.doubleBtn = Ui.Btn("Double", t, "Double");
            game.evenBtn = Ui.Btn("Even", t, "Even");
            game.oddBtn = Ui.Btn("Odd", t, "Odd");
            game.infoBtn = Ui.Btn("Info", t, "Info");

            game.betChipsController = BetChips<BetChipController_STW, BetChip_STW>(t);

            game.timerTxt = Ui.Label("Timer", t);
            game.timerBG = Ui.Img("TimerBar", t);
            game.inplayTxt = Ui.Label("InPlay", t);
            game.winTxt = Ui.Label("Win", t);
            game.balanceTxt = Ui.Label("Balance", t);
            game.roomIDTxt = Ui.Label("RoomID", t);
            game.statusMsgTxt = Ui.Label("Status", t);
            game.instructionPanel = Ui.Obj("Instruction", t, false);
            Ui.Label("Text", game.instructionPanel.transform, "Pick a chip, then click a number. Right-click a number to undo.");

            // Ten slots, each with a Number label and a Bonus image.
            ScoreCard_STW score = ScoreCard<ScoreCard_STW>(t, 10, "Number:text", "Bonus:img");
            // The slot objects themselves also get an Image.
            foreach (Transform slot in score.gamehistoryObjs) slot.gameObject.AddComponent<Image>();
            // A red-to-blue ramp by digit: digit i gets red i/10 and blue 1 - i/10, so 0 is pure
            // blue, 5 is (0.5, 0, 0.5) and 9 is (0.9, 0, 0.1).
            score.numberColors = Enumerable.Range(0, 10).Select(i => new Color(i / 10f, 0, 1 - i / 10f, 1)).ToArray();
            game.scoreCard = score;

            game.buttonBlocker = Ui.Obj("Blocker", t, false);
            game.infoLayer = Ui.Obj("InfoLayer", t).transform;
            game.winDialog = WinDialog<Windialog_STW>(t);

            // The result prefab is bare, while history and report rows get a label for each Text
            // field.
            game.infoPanel = InfoPanel<InfoPanel_STW>(t, "Bet on the digits 0-9; even and odd bet on five digits at once. The wheel stops on one digit.",
                ("historyPrefab", Row<HistoryItem_STW>("HistoryItem")), ("resultPrefab", Player.Prefab("ResultItem")), ("reportPrefab", Row<ReportObj_STW>("ReportItem")));
        }
    

        public static void TC()
        {
            GameObject root = Root("GameTC");
            root.AddComponent<AudioManager_TC>();
            GameTC game = root.AddComponent<GameTC>();
            Transform t = root.transform;
            game.gameName = "FORTUNE TIGER";
            game.gameTimeLimit = 90;
            game.redImg = Ui.Art("red");
            game.redSelectedImg = Ui.Art("red_bet");
            game.greenImg = Ui.Art("green");
            game.greenSelectedImg = Ui.Art("green_bet");
            game.winNumImg = Ui.Art("win");
            game.btnEnableSprite = Ui.Art("btn_on");

            WheelController_TC wheel = Ui.Add<WheelController_TC>("Wheel", t);
            // Three ten-digit rings turning 3, 4 and 5 times, one per digit of the three-digit
            // result WheelController_TC sends them.
            wheel.outerWheel = Ring<Wheel_STW>("OuterWheel", wheel.transform, 10, 1f, 3);
            wheel.midWheel = Ring<Wheel_STW>("MidWheel", wheel.transform, 10, 1f, 4);
            wheel.innerWheel = Ring<Wheel_STW>("InnerWheel", wheel.transform, 10, 1f, 5);
            Highlight_TC highlight = Ui.Add<Highlight_TC>("Highlight", wheel.transform);
            highlight.outerHightlight = Ui.Img("Outer", highlight.transform).transform;
            highlight.midHightlight = Ui.Img("Mid", highlight.transform).transform;
            highlight.innerHightlight = Ui.Img("Inner", highlight.transform).transform;
            // Each of the three highlights gets a Digit label.
            foreach (Transform h in new[] { highlight.outerHightlight, highlight.midHightlight, highlight.innerHightlight }) Ui.Label("Digit", h);
            highlight.highlightFrame = Ui.Obj("Frame", highlight.transform, false);
            wheel.highlight = highlight;
            wheel.bonusValSprite = Ui.Arts("bonus_x", 5);
            game.wheelController = wheel;

            // Shared by all three seat prefabs, so in each one child 0 is Number, 1 Amount, 2
            // Hover and 3 Input.
            string[] seatChildren = { "Number:Text", "Amount:Text", "Hover:Animator", "Input:Input" };
            game.singleBetPrefab = Seat<Button_TC>("Single", seatChildren);
            game.doubleBetPrefab = Seat<Button_TC>("Double", seatChildren);
            game.tripleBetPrefab = Seat<Button_TC>("Triple", seatChildren);
            // Singles and doubles get containers; triples go into the ten tab objects below.
            game.singleBtnContainer = Ui.Obj("Singles", t).transform;
            game.doubleBtnContainer = Ui.Obj("Doubles", t).transform;
            GroupButtons(Ui.Obj("DoubleGroups", t).transform, GroupBtn_TC.Section.DOUBLE);

            TabsManager_TC tabs = Ui.Add<TabsManager_TC>("Triples", t);
            tabs.tabs = new GameObject[10];
            tabs.tabButtons = new TabButton_TC[10];
            // Buttons and tab objects are made in one loop, so tabButtons[i] and tabs[i] belong
            // together, which TabClicked relies on when it shows tabs[tabId] and selects
            // tabButtons[tabId]. For i = 3 the button reads 300-399 and the tab is named 3xx.
            for (int i = 0; i < 10; i++)
            {
                tabs.tabButtons[i] = Ui.Btn("Tab" + i, tabs.transform, i + "00-" + i + "99").gameObject.AddComponent<TabButton_TC>();
                // Only tab 0 starts active, matching currentTab's default of 0.
                tabs.tabs[i] = Ui.Obj(i + "xx", tabs.transform, i == 0);
            }
            tabs.highlightedSprite = Ui.Art("tab_hover");
            tabs.normalSprite = Ui.Art("tab");
            tabs.selectedSprite = Ui.Art("tab_selected");
            tabs.betSprite = Ui.Art("tab_bet");
            game.tripleTabManager = tabs;
            GroupButtons(Ui.Obj("TripleGroups", t).transform, GroupBtn_TC.Section.TRIPLE);

            game.clearBtn = Ui.Btn("Clear", t, "Clear");
            game.repeatBtn = Ui.Btn("Repeat", t, "Repeat");
            game.doubleBtn = Ui.Btn("DoubleBets", t, "Double");
            game.infoBtn = Ui.Btn("Info", t, "Info");
            // Two sets of random buttons, each for 5, 10 and 20 seats.
            game.leftRandomButton = RandomButtons<RandomButton_TC>(Ui.Obj("RandomLeft", t).transform, new[] { 5, 10, 20 });
            game.rightRandomButton = RandomButtons<RandomButton_TC>(Ui.Obj("RandomRight", t).transform, new[] { 5, 10, 20 });

            game.betChipsController = BetChips<BetChipController_TC, BetChip_TC>(t);

            game.timerTxt = Ui.Label("Timer", t);
            game.inplayTxt = Ui.Label("InPlay", t);
            game.winTxt = Ui.Label("Win", t);
            game.balanceTxt = Ui.Label("Balance", t);
            game.roomIDTxt = Ui.Label("RoomID", t);
            game.statusMsgTxt = Ui.Label("Status", t);
            game.statusBlinker = Ui.Add<Animator>("StatusBlinker", t);
            game.statusBlinker.gameObject.AddComponent<StatusBlink>();

            // Eight slots, each with Number, LastTwo and Last labels.
            ScoreCard_TC score = ScoreCard<ScoreCard_TC>(t, 8, "Number:text", "LastTwo:text", "Last:text");
            score.drawTimeTxt = new Text[0];
            game.scoreCard = score;

            game.buttonBlocker = Ui.Obj("Blocker", t, false);
            game.infoLayer = Ui.Obj("InfoLayer", t).transform;
            game.winDialog = WinDialog<Windialog_JJ>(t);
            game.betSlotInfoPrefab = InfoBox("SeatInfo", "NumberTxt", "PlayForTxt", "WinTxt");
            game.betSlotInfoRPrefab = InfoBox("SeatInfoR", "NumberTxt", "PlayForTxt", "WinTxt");
            game.totalPlayInfoPrefab = InfoBox("GroupInfo", "WinTxt");
            game.totalPlayInfoRPrefab = InfoBox("GroupInfoR", "WinTxt");
            // The insufficient-balance boxes go under infoLayer, keeping their local layout
            // because SetParent gets false, and start hidden.
            game.insuffBalanceBox = InfoBox("InsufficientBox", "Text");
            game.insuffBalanceBox.transform.SetParent(game.infoLayer, false);
            game.insuffBalanceBox.SetActive(false);
            game.insuffBalanceBoxR = InfoBox("InsufficientBoxR", "Text");
            game.insuffBalanceBoxR.transform.SetParent(game.infoLayer, false);
            game.insuffBalanceBoxR.SetActive(false);
            game.winParticlePrefab = Player.Prefab("WinParticles");
            game.winParticlePrefab.AddComponent<ParticleSystem>();

            game.infoPanel = InfoPanel<InfoPanel_TC>(t, "A single seat wins on the last digit (9x), a double seat on the last two digits (90x), a triple seat on all three (900x).",
                ("paySlipPrefab", Row<PaySlipItem_TC>("PaySlipItem")), ("historyPrefab", Row<HistoryItem_TC>("HistoryItem")),
                ("resultPrefab", Row<ResultItem_TC>("ResultItem")), ("reportPrefab", Row<ReportItem_TC>("ReportItem")));
        }

        /// <summary>Row buttons R0-R9 and column buttons C0-C9 of a 10 x 10 grid.</summary>
        static void GroupButtons(Transform parent, GroupBtn_TC.Section section)
        {
            // Indexes 0 to 9 give rows R0 to R9, and 10 to 19 give columns C0 to C9; i = 13 gives
            // C3, labelled Column 3, with rowBtn false.
            for (int i = 0; i < 20; i++)
            {
                Button b = Ui.Btn((i < 10 ? "R" : "C") + (i % 10), parent, (i < 10 ? "Row " : "Column ") + (i % 10));
                GroupBtn_TC group = b.gameObject.AddComponent<GroupBtn_TC>();
                group.rowBtn = i < 10;
                group.section = section;
            }
        }

        /// <summary>Random buttons, each betting on the given number of random seats.</summary>
        static Button[] RandomButtons<T>(Transform parent, int[] counts) where T : MonoBehaviour
        {
            return counts.Select(n =>
            {
                Button b = Ui.Btn("Random" + n, parent, "Random " + n);
                T r = b.gameObject.AddComponent<T>();
                // totalButtons gets the count; a type without that field makes GetField return
                // null and this line throw. n = 10 gives Random10, labelled Random 10.
                typeof(T).GetField("totalButtons").SetValue(r, n);
                return b;
            }).ToArray();
        }
    

        /// <summary>Sets a field if the component has it (the card games name their fields alike).</summary>
        static void Set(object target, string field, object value)
        {
            // A missing field is skipped without error, so a mistyped name leaves the field unset;
            // a value of the wrong type still makes SetValue throw.
            var f = target.GetType().GetField(field);
            if (f != null) f.SetValue(target, value);
        }

        /// <summary>The two-ring card wheel the card games share: the outer ring gives the value, the inner
        /// ring the suit, the centre shows the card: its value as a text when valueText, else as an image.
        /// Rings have one segment per value or suit.</summary>
        static TWheel CardWheel<TWheel, TRing, THighlight>(Transform parent, string[] values, int suits, bool valueText)
            where TWheel : MonoBehaviour where TRing : MonoBehaviour where THighlight : MonoBehaviour
        {
            TWheel wheel = Ui.Add<TWheel>("Wheel", parent);
            // The outer ring has one segment per value and turns three times; the inner ring has
            // one per suit and turns four times.
            Set(wheel, "outerWheel", Ring<TRing>("OuterWheel", wheel.transform, values.Length, 1f, 3));
            Set(wheel, "innerWheel", Ring<TRing>("InnerWheel", wheel.transform, suits, 1f, 4));
            GameObject centre = Ui.Obj("Centre", wheel.transform);
            centre.AddComponent<Animator>();
            GameObject centreWheel = Ui.Obj("CentreWheel", centre.transform);
            centreWheel.AddComponent<Animator>();
            Set(wheel, "centerWheel", centreWheel);
            Set(wheel, "bonusValSprite", Ui.Arts("bonus_x", 5));
            Set(wheel, "bonusValueImg", Ui.Img("BonusValue", wheel.transform));
            // In Card, child 0 is Value (a label or an image by valueText) and child 1 is Suit.
            Transform result = Ui.Obj("Card", wheel.transform).transform;
            if (valueText) Ui.Label("Value", result); else Ui.Img("Value", result);
            Ui.Img("Suit", result);
            Set(wheel, "resultObj", result);
            // Value art is named value_ plus the value, such as value_K.
            Set(wheel, "cardValueI", values.Select(v => Ui.Art("value_" + v)).ToArray());
            Set(wheel, "cardSuiteI", Suits(suits));
            THighlight highlight = Ui.Add<THighlight>("Highlight", wheel.transform);
            // Every public GameObject field of the highlight type gets a hidden Image named after
            // it, with an Animator.
            foreach (var f in typeof(THighlight).GetFields().Where(f => f.FieldType == typeof(GameObject)))
            {
                Image i = Ui.Img(f.Name, highlight.transform);
                i.gameObject.AddComponent<Animator>();
                i.gameObject.SetActive(false);
                f.SetValue(highlight, i.gameObject);
            }
            Set(wheel, "highlight", highlight);
            return wheel;
        }

        /// <summary>
        /// Suits come in the order spade, heart, club, diamond; Take keeps only the first n, so
        /// asking for more than four gives four.
        /// </summary>
        static Sprite[] Suits(int n) { return new[] { "spade", "heart", "club", "diamond" }.Take(n).Select(Ui.Art).ToArray(); }

        /// <summary>The chip shown on a seat: an Image with two texts.</summary>
        static GameObject ChipValue()
        {
            // Children in order: Value, then Play.
            GameObject chip = Player.Prefab("ChipValue");
            chip.AddComponent<Image>();
            Ui.Label("Value", chip.transform);
            Ui.Label("Play", chip.transform);
            return chip;
        }

        /// <summary>Group buttons over a value x suit board: rows share a suit, columns a value.</summary>
        static TGroup[] Groups<TGroup>(Transform parent, bool row, int count, int across) where TGroup : MonoBehaviour
        {
            var groups = new TGroup[count];
            for (int t = 0; t < count; t++)
            {
                Button b = Ui.Btn((row ? "Row" : "Column") + t, parent, (row ? "Row " : "Column ") + t);
                TGroup g = b.gameObject.AddComponent<TGroup>();
                Set(g, "row", row);
                Set(g, "tab", t);
                // The names follow the seats' value-then-suit pattern: row t across 3 gives 0t, 1t
                // and 2t, so row 2 links 02, 12 and 22, the three values of suit 2; column 1
                // across 4 gives 10 to 13, value 1 in every suit. The names stay two characters
                // only while both indexes are below ten.
                Set(g, "ConnectButtons", Enumerable.Range(0, across).Select(i => row ? i + "" + t : t + "" + i).ToArray());
                groups[t] = g;
            }
            return groups;
        }

        public static void JJ()
        {
            GameObject root = Root("GameJJ");
            root.AddComponent<AudioManager_JJ>();
            GameJJ game = root.AddComponent<GameJJ>();
            Transform t = root.transform;
            game.gameName = "JHANDA JHULAN";
            game.gameTimeLimit = 90;
            string[] values = { "J", "Q", "K" };
            // Three values and four suits, with the value shown as an image.
            WheelController_JJ wheel = CardWheel<WheelController_JJ, Wheel_JJ, Highlight_JJ>(t, values, 4, false);
            wheel.centerWheel.AddComponent<WheelCentre_JJ>();
            game.wheelController = wheel;

            game.betBtnContainer = Ui.Obj("Seats", t).transform;
            game.betButton = new Button_JJ[12];
            // The seat index is v * 4 + su, and its name is v then su: Q of club is v = 1, su = 2,
            // so index 6 and name 12.
            for (int v = 0; v < 3; v++)
                for (int su = 0; su < 4; su++)
                {
                    Button b = Ui.Btn(v + "" + su, game.betBtnContainer);
                    Ui.Img("Frame", b.transform).gameObject.AddComponent<Outline>();
                    Image glow = Ui.Img("Glow", b.transform);
                    glow.gameObject.AddComponent<Animator>();
                    glow.gameObject.AddComponent<BtnSpriteChange_JJ>();
                    // The card art is named card_, the value, an underscore, then the name of the
                    // suit sprite.
                    Ui.Img("Card", glow.transform, "card_" + values[v] + "_" + Suits(4)[su].name);
                    Ui.Field("Input", Ui.Obj("InputHolder", b.transform).transform);
                    game.betButton[v * 4 + su] = b.gameObject.AddComponent<Button_JJ>();
                }
            Transform groups = Ui.Obj("Groups", t).transform;
            // Four rows of three seats (one per suit) and three columns of four (one per value).
            game.rowButton = Groups<GroupBtn_JJ>(groups, true, 4, 3);
            game.columnButton = Groups<GroupBtn_JJ>(groups, false, 3, 4);
            game.chipVPrefab = ChipValue();
            game.normalSprite = Ui.Art("seat");
            game.betSprite = Ui.Art("seat_bet");
            game.winSprite = Ui.Art("seat_win");
            game.betGlowSprite = Ui.Art("seat_glow");

            game.clearBtn = Ui.Btn("Clear", t, "Clear");
            game.repeatBtn = Ui.Btn("Repeat", t, "Repeat");
            game.doubleBtn = Ui.Btn("Double", t, "Double");
            game.infoBtn = Ui.Btn("Info", t, "Info");
            game.betChipsController = BetChips<BetChipController_JJ, BetChip_JJ>(t);

            game.timerTxt = Ui.Label("Timer", t);
            game.timerBg = Ui.Img("TimerBar", t);
            game.inplayTxt = Ui.Label("InPlay", t);
            game.winTxt = Ui.Label("Win", t);
            game.balanceTxt = Ui.Label("Balance", t);
            game.roomIDTxt = Ui.Label("RoomID", t);
            game.statusMsgTxt = Ui.Label("Status", t);

            ScoreCard_JJ score = ScoreCard<ScoreCard_JJ>(t, 8, "Value:img", "Suit:img", "Bonus:img");
            // The score card shares the wheel's sprite arrays rather than getting its own.
            score.cardValueI = wheel.cardValueI;
            score.cardSuiteI = wheel.cardSuiteI;
            game.scoreCard = score;

            game.buttonBlocker = Ui.Obj("Blocker", t, false);
            game.infoLayer = Ui.Obj("InfoLayer", t).transform;
            game.winDialog = WinDialog<Windialog_JJ>(t);
            game.infoPanel = InfoPanel<InfoPanel_JJ>(t, "Bet on the twelve cards, or on a row or column of them. The outer wheel gives the value, the inner wheel the suit; the card pays 11 times the bet.",
                ("historyPrefab", Row<HistoryItem_JJ>("HistoryItem")), ("reportPrefab", Row<ReportItem_JJ>("ReportItem")), ("resultPrefab", Player.Prefab("ResultItem")));
        }
    

        /// <summary>A card seat placed in the scene: the children the card games reach by index, then the
        /// seat component. Child 2 holds the typed-amount field; the game adds the chip as the next child.</summary>
        static T CardSeat<T>(string name, Transform parent, string card, bool glowChild) where T : MonoBehaviour
        {
            // Children in order: Face (0), Glow (1) and InputHolder (2), with the field inside
            // InputHolder; the optional Card sits under Face and does not shift these.
            Button b = Ui.Btn(name, parent);
            Image face = Ui.Img("Face", b.transform, card);
            face.gameObject.AddComponent<Animator>();
            if (glowChild) Ui.Img("Card", face.transform, card);
            Ui.Img("Glow", b.transform).gameObject.AddComponent<Outline>();
            Ui.Field("Input", Ui.Obj("InputHolder", b.transform).transform);
            return b.gameObject.AddComponent<T>();
        }

        static void Buttons(object game, Transform t, params string[] names)
        {
            // A name such as clear sets the field clearBtn to a button Clear labelled clear.
            foreach (string n in names) Set(game, n + "Btn", Ui.Btn(char.ToUpper(n[0]) + n.Substring(1), t, n));
        }

        static void Texts(object game, Transform t, params string[] fields)
        {
            // The object takes the field's name with a capital first letter and every Txt removed:
            // timerTxt gives Timer, and currentTime gives CurrentTime. Fields the game lacks are
            // skipped.
            foreach (string f in fields) Set(game, f, Ui.Label(char.ToUpper(f[0]) + f.Substring(1).Replace("Txt", ""), t));
        }

        public static void SC()
        {
            GameObject root = Root("GameSC");
            root.AddComponent<SC1.AudioManager_SC>();
            SC1.GameSC game = root.AddComponent<SC1.GameSC>();
            Transform t = root.transform;
            game.gameName = "SUPER CARDS";
            game.gameIDMark = "SC";
            string[] values = { "A", "K", "Q", "J" };
            SC1.WheelController_SC wheel = CardWheel<SC1.WheelController_SC, SC1.Wheel_SC, SC1.Highlight_SC>(t, values, 4, false);
            wheel.centerWheel.AddComponent<SC1.InnerWheel_SC>();
            game.wheelController = wheel;

            game.betBtnContainer_L = Ui.Obj("SeatsLeft", t).transform;
            game.betBtnContainer_R = Ui.Obj("SeatsRight", t).transform;
            game.betButton = new SC1.Button_SC[16];
            for (int v = 0; v < 4; v++)
                for (int su = 0; su < 4; su++)
                {
                    // Values 0 and 1 (A and K) go to the left container and Q and J to the right;
                    // the index is v * 4 + su, so J of diamond is 15.
                    SC1.Button_SC seat = CardSeat<SC1.Button_SC>(v + "" + su, v < 2 ? game.betBtnContainer_L : game.betBtnContainer_R, "card_" + values[v] + "_" + Suits(4)[su].name, false);
                    // Child 0 is the seat's Face image.
                    seat.transform.GetChild(0).gameObject.AddComponent<SC1.BtnSpriteChange_SC>();
                    game.betButton[v * 4 + su] = seat;
                }
            Transform groups = Ui.Obj("Groups", t).transform;
            // Four rows and four columns of four seats each.
            game.rowButton = Groups<SC1.GroupBtn_SC>(groups, true, 4, 4);
            game.columnButton = Groups<SC1.GroupBtn_SC>(groups, false, 4, 4);
            game.chipVPrefab = ChipValue();
            // Plain buttons for 4, 6, 8 and 10, with no random component added.
            game.randButton = RandomButtons(Ui.Obj("Random", t).transform, new[] { 4, 6, 8, 10 });
            game.normalSprite = Ui.Art("seat");
            game.betSprite = Ui.Art("seat_bet");
            game.winSprite = Ui.Art("seat_win");
            game.betGlowSprite = Ui.Art("seat_glow");
            game.btnSprite = Ui.Art("btn");
            // Each name becomes a field such as betBtn; Set skips any the game lacks.
            Buttons(game, t, "clear", "repeat", "double", "info", "bet");

            game.betChipsController = BetChips<SC1.BetChipController_SC, SC1.BetChip_SC>(t);
            Texts(game, t, "timerTxt", "inplayTxt", "winTxt", "balanceTxt", "roomIDTxt", "currentTime", "gameVersion", "drawTime");
            game.timerBg = Ui.Img("TimerBar", t);
            game.instructionPanel = Ui.Add<SC1.InstructionPanel_SC>("InstructionPanel", t);

            // Each slot gets Value, Suit, Bonus and New, in that order.
            SC1.ScoreCard_SC score = ScoreCard<SC1.ScoreCard_SC>(t, 8, "Value:img", "Suit:img", "Bonus:img", "New:obj");
            score.cardValueI = wheel.cardValueI;
            score.cardSuiteI = wheel.cardSuiteI;
            game.scoreCard = score;

            game.buttonBlocker = Ui.Obj("Blocker", t, false);
            game.infoLayer = Ui.Obj("InfoLayer", t).transform;
            game.winDialog = WinDialog<SC1.Windialog_SC>(t);
            game.infoPanel = InfoPanel<SC1.InfoPanel_SC>(t, "Bet on the sixteen cards, on a row or column, or on 4, 6, 8 or 10 random cards. The winning card pays 15 times the bet.",
                ("historyPrefab", Row<SC1.HistoryItem_SC>("HistoryItem")), ("reportPrefab", Row<ReportItem_JJ>("ReportItem")), ("resultPrefab", Player.Prefab("ResultItem")));
        }

        /// <summary>Random buttons in the order of the game's own random counts.</summary>
        static Button[] RandomButtons(Transform parent, int[] counts)
        {
            return counts.Select(n => Ui.Btn("Random" + n, parent, "Random " + n)).ToArray();
        }
    

        public static void FC()
        {
            GameObject root = Root("GameFC");
            root.AddComponent<FC1.AudioManager_FC>();
            FC1.GameFC game = root.AddComponent<FC1.GameFC>();
            Transform t = root.transform;
            game.gameName = "FUN CARDS";
            game.gameIDMark = "FC";
            game.gameTimeLimit = 90;
            // The card values come from the game component's own CardValueI as it stands right
            // after AddComponent, and their count sets the outer ring's segments; the value is
            // shown as a label.
            FC1.WheelController_FC wheel = CardWheel<FC1.WheelController_FC, FC1.Wheel_FC, FC1.Highlight_FC>(t, game.CardValueI, 4, true);
            wheel.centerWheel.AddComponent<FC1.InnerWheel_FC>();
            game.wheelController = wheel;
            // CardSuiteI and betButtonSuites each get their own array of the four suit sprites.
            game.CardSuiteI = Suits(4);
            game.betButtonSuites = Suits(4);
            game.normalButtonBg = Ui.Art("seat");
            game.betButtonBg = Ui.Art("seat_win");

            // Seat children in order: Value, Suit, Input, Play (with Chip and a Play label), then
            // ChipValue with its own Value label.
            GameObject seat = Player.Prefab("Seat");
            seat.AddComponent<Image>();
            seat.AddComponent<Button>();
            FC1.Button_FC button = seat.AddComponent<FC1.Button_FC>();
            button.valueTxt = Ui.Label("Value", seat.transform);
            button.suiteImg = Ui.Img("Suit", seat.transform);
            Ui.Field("Input", seat.transform);
            Transform play = Ui.Obj("Play", seat.transform).transform;
            Ui.Img("Chip", play);
            Ui.Label("Text", play, "Play");
            button.valueChipG = Ui.Img("ChipValue", seat.transform).gameObject;
            Ui.Label("Value", button.valueChipG.transform);
            game.buttonPrefab = seat;
            game.betBtnContainer = Ui.Obj("Seats", t).transform;
            game.randButton = RandomButtons(Ui.Obj("Random", t).transform, new[] { 5, 10, 15, 20 });
            Buttons(game, t, "clear", "repeat", "double", "info", "bet");

            game.betChipsController = BetChips<FC1.BetChipController_FC, FC1.BetChip_FC>(t);
            Texts(game, t, "timerTxt", "inplayTxt", "winTxt", "balanceTxt", "roomIDTxt", "currentTime", "currentDate", "gameVersion", "drawTime");
            game.timerBg = Ui.Img("TimerBar", t);
            game.instructionPanel = Ui.Add<FC1.InstructionPanel_FC>("InstructionPanel", t);

            // Card/Value and Card/Suit share one Card object per slot, so each slot's children are
            // Card, Bonus and New.
            game.scoreCard = ScoreCard<FC1.ScoreCard_FC>(t, 8, "Card/Value:text", "Card/Suit:img", "Bonus:img", "New:obj");

            game.buttonBlocker = Ui.Obj("Blocker", t, false);
            game.infoLayer = Ui.Obj("InfoLayer", t).transform;
            game.winDialog = WinDialog<FC1.Windialog_FC>(t);
            game.infoPanel = InfoPanel<FC1.InfoPanel_FC>(t, "Bet on the 52 cards, or on 5, 10, 15 or 20 random cards. The winning card pays 50 times the bet.",
                ("historyPrefab", Row<FC1.HistoryItem_FC>("HistoryItem")), ("reportPrefab", Row<ReportItem_JJ>("ReportItem")), ("resultPrefab", Player.Prefab("ResultItem")));
        }
    

        public static void C20()
        {
            GameObject root = Root("Game20C");
            root.AddComponent<AudioManager_DC_AB>();
            SYVOLOR.Game20C game = root.AddComponent<SYVOLOR.Game20C>();
            Transform t = root.transform;
            game.gameName = "20 CARDS";
            game.gameIDMark = "TW";
            string[] values = { "A", "K", "Q", "J", "10" };
            SYVOLOR.WheelController_20C wheel = CardWheel<SYVOLOR.WheelController_20C, SYVOLOR.Wheel_20C, SYVOLOR.Highlight_20C>(t, values, 4, true);
            wheel.centerWheel.AddComponent<SYVOLOR.InnerWheel_20C>();
            game.wheelController = wheel;

            game.betBtnContainer = Ui.Obj("Seats", t).transform;
            // Twenty seats, five values by four suits, at index v * 4 + su, so the 10 of spade (v
            // = 4, su = 0) is index 16.
            game.betButton = new SYVOLOR.Button_20C[20];
            for (int v = 0; v < 5; v++)
                for (int su = 0; su < 4; su++)
                    game.betButton[v * 4 + su] = CardSeat<SYVOLOR.Button_20C>(v + "" + su, game.betBtnContainer, "card_" + values[v] + "_" + Suits(4)[su].name, false);
            Transform groups = Ui.Obj("Groups", t).transform;
            // Four rows across five values and five columns across four suits; the returned arrays
            // are not stored on the game.
            Groups<SYVOLOR.GroupBtn_20C>(groups, true, 4, 5);
            Groups<SYVOLOR.GroupBtn_20C>(groups, false, 5, 4);
            game.chipVPrefab = ChipValue();
            game.randButton = RandomButtons(Ui.Obj("Random", t).transform, new[] { 4, 6, 8, 10 });
            game.btnSprite = Ui.Art("btn");
            Buttons(game, t, "clear", "repeat", "double", "info", "bet");

            game.betChipsController = BetChips<SYVOLOR.BetChipController_20C, SYVOLOR.BetChip_20C>(t);
            // Set skips any of these names, usernameTxt among them, that the game lacks.
            Texts(game, t, "timerTxt", "inplayTxt", "winTxt", "balanceTxt", "usernameTxt", "roomIDTxt", "currentTime", "currentDate", "gameVersion", "drawTime");
            game.timerBg = Ui.Img("TimerBar", t);
            game.instructionPanel = Ui.Add<SYVOLOR.InstructionPanel_20C>("InstructionPanel", t);

            // New comes first here, so it is each slot's child 0.
            SYVOLOR.ScoreCard_20C score = ScoreCard<SYVOLOR.ScoreCard_20C>(t, 8, "New:obj", "Card/Value:text", "Card/Suit:img", "Bonus:img");
            // A fresh suit array rather than the wheel's.
            score.cardSuiteI = Suits(4);
            game.scoreCard = score;

            game.buttonBlocker = Ui.Obj("Blocker", t, false);
            game.infoLayer = Ui.Obj("InfoLayer", t).transform;
            game.winDialog = WinDialog<SYVOLOR.Windialog_20C>(t);
            game.infoPanel = InfoPanel<SYVOLOR.InfoPanel_20C>(t, "Bet on the twenty cards A, K, Q, J and 10 of each suit, on a row or column, or on 4, 6, 8 or 10 random cards. The winning card pays 19 times the bet.",
                ("historyPrefab", Row<SYVOLOR.HistoryItem_20C>("HistoryItem")), ("reportPrefab", Row<ReportItem_JJ>("ReportItem")), ("resultPrefab", Player.Prefab("ResultItem")));
        }
    

        /// <summary>An Andar Bahar bet slot: root Image, Button, Animator and Button_DC_AB; child 0 the selected
        /// overlay (with the win marker on doubles), child 1 the number, child 2 the chip amount, child 3 the field.</summary>
        static GameObject AbSlot(string name, bool isDouble)
        {
            GameObject slot = Player.Prefab(name);
            slot.AddComponent<Image>();
            slot.AddComponent<Button>();
            slot.AddComponent<Animator>();
            slot.AddComponent<Button_DC_AB>();
            // Made first so it is child 0; only doubles add WinMarker inside it.
            Image overlay = Ui.Img("Selected", slot.transform);
            overlay.gameObject.AddComponent<Animator>();
            if (isDouble) Ui.Img("WinMarker", overlay.transform);
            Ui.Label("Number", slot.transform).gameObject.AddComponent<Outline>();
            Ui.Label("Amount", slot.transform);
            Ui.Field("Input", slot.transform);
            return slot;
        }

        public static void AB()
        {
            GameObject root = Root("GameDC_AB");
            root.AddComponent<AudioManager_DC_AB>();
            GameDC_AB game = root.AddComponent<GameDC_AB>();
            Transform t = root.transform;
            game.gameName = "ANDAR BAHAR";
            game.gameTimeLimit = 90;
            // Each art is named after the field it fills, and Set skips any field the game lacks.
            foreach (string art in new[] { "andarImg", "baharImg", "redImg", "greenImg", "redSelectedImg", "greenSelectedImg", "andarSelectedImg", "baharSelectedImg", "wonImg", "myNumberWonImg", "btnEnableSprite" })
                Set(game, art, Ui.Art(art));

            WheelController_DC_AB wheel = Ui.Add<WheelController_DC_AB>("Wheel", t);
            // Two ten-digit rings, turning 3 and 4 times.
            wheel.outerWheel = Ring<Wheel_DC_AB>("OuterWheel", wheel.transform, 10, 1f, 3);
            wheel.innerWheel = Ring<Wheel_DC_AB>("InnerWheel", wheel.transform, 10, 1f, 4);
            GameObject centre = Ui.Obj("Centre", wheel.transform);
            centre.AddComponent<Animator>();
            wheel.centerWheel = Ui.Obj("CentreWheel", centre.transform);
            wheel.centerWheel.AddComponent<Animator>();
            wheel.centerWheel.AddComponent<WheelCentre_DC_AB>();
            wheel.bonusValSprite = Ui.Arts("bonus_x", 5);
            wheel.bonusValueImg = Ui.Img("BonusValue", wheel.transform);
            wheel.resultTxt = Ui.Label("Result", wheel.transform);
            Highlight_DC_AB highlight = Ui.Add<Highlight_DC_AB>("Highlight", wheel.transform);
            highlight.outerHightlight = Ui.Img("Outer", highlight.transform).transform;
            highlight.innerHightlight = Ui.Img("Inner", highlight.transform).transform;
            Ui.Label("Digit", highlight.outerHightlight);
            Ui.Label("Digit", highlight.innerHightlight);
            highlight.highlightFrame = Ui.Obj("Frame", highlight.transform, false);
            wheel.highlight = highlight;
            // Both effects start hidden; the confetti holds a ParticleSystem child.
            wheel.wheelFrameAnim = Ui.Add<Animator>("FrameAnim", wheel.transform, false).gameObject;
            wheel.winConfed = Ui.Obj("Confetti", wheel.transform, false);
            Ui.Add<ParticleSystem>("Particles", wheel.winConfed.transform);
            game.wheelController = wheel;

            game.andarBetSlotPrefab = AbSlot("Andar", false);
            game.baharBetSlotPrefab = AbSlot("Bahar", false);
            game.doubleBetSlotPrefabR = AbSlot("DoubleRed", true);
            game.doubleBetSlotPrefabG = AbSlot("DoubleGreen", true);
            game.andarBetContainer = Ui.Obj("Andar", t);
            game.baharBetContainer = Ui.Obj("Bahar", t);
            game.doubleBetContainer = Ui.Obj("Doubles", t);
            Transform groups = Ui.Obj("Groups", t).transform;
            // The same R0 to R9 and C0 to C9 layout as GroupButtons, but each button also gets a
            // Hover image and enable and disable sprites, and no section.
            for (int i = 0; i < 20; i++)
            {
                Button b = Ui.Btn((i < 10 ? "R" : "C") + (i % 10), groups, (i < 10 ? "Row " : "Column ") + (i % 10));
                Ui.Img("Hover", b.transform);
                GroupBtn_DC_AB group = b.gameObject.AddComponent<GroupBtn_DC_AB>();
                group.rowBtn = i < 10;
                group.enableSprite = Ui.Art("group_on");
                group.disableSprite = Ui.Art("group_off");
            }
            Buttons(game, t, "clear", "repeat", "double", "info");
            game.tripleUpBtn = Ui.Btn("Triple", t, "Triple");
            game.leftRandomButton = RandomButtons<RandomButton_DC_AB>(Ui.Obj("Random", t).transform, new[] { 5, 10, 20 });

            game.betChipsController = BetChips<BetChipController_DC_AB, BetChip_DC_AB>(t);
            Texts(game, t, "timerTxt", "inplayTxt", "winTxt", "balanceTxt", "roomIDTxt", "statusMsgTxt");
            game.timerProgressBg = Ui.Img("TimerBar", t);
            game.statusBlinker = Ui.Add<Animator>("StatusBlinker", t);
            game.winFrameAnim = Ui.Obj("WinFrame", t, false);

            // Each slot gets Bahar, Andar, Number and Bonus labels, in that order.
            game.scoreCard = ScoreCard<ScoreCard_DC_AB>(t, 8, "Bahar:text", "Andar:text", "Number:text", "Bonus:text");

            game.buttonBlocker = Ui.Obj("Blocker", t, false);
            game.infoLayer = Ui.Obj("InfoLayer", t).transform;
            game.winDialog = WinDialog<Windialog_DC_AB>(t);
            game.betSlotInfoPrefab = InfoBox("SeatInfo", "NumberTxt", "PlayForTxt", "WinTxt");
            game.betSlotInfoRPrefab = InfoBox("SeatInfoR", "NumberTxt", "PlayForTxt", "WinTxt");
            game.totalPlayInfoPrefab = InfoBox("GroupInfo", "WinTxt");
            game.totalPlayInfoRPrefab = InfoBox("GroupInfoR", "WinTxt");
            // Each box is named after the field it fills, placed under infoLayer with its local
            // layout kept, and hidden.
            foreach (string n in new[] { "insuffBalanceBox", "insuffBalanceBoxR" })
            {
                GameObject box = InfoBox(n, "Text");
                box.transform.SetParent(game.infoLayer, false);
                box.SetActive(false);
                Set(game, n, box);
            }
            game.infoPanel = InfoPanel<InfoPanel_DC_AB>(t, "Andar seats win on the second digit and Bahar seats on the first (9 times); a double seat wins on both digits (90 times).",
                ("paySlipPrefab", Row<PaySlipItem_DC_AB>("PaySlipItem")), ("historyPrefab", Row<HistoryItem_DC_AB>("HistoryItem")),
                ("reportPrefab", Row<ReportItem_DC_AB>("ReportItem")), ("resultPrefab", Player.Prefab("ResultItem")));
        }
    }
}
