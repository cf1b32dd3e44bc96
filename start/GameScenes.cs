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
            GameObject canvas = Ui.Obj("Canvas", null);
            canvas.AddComponent<Canvas>();
            return Ui.Obj(scene, canvas.transform);
        }

        /// <summary>A scroll list: the object, its viewport (child 0) and content (child 0 of that).</summary>
        static GameObject List(string name, Transform parent)
        {
            GameObject list = Ui.Obj(name, parent);
            Ui.Obj("Content", Ui.Obj("Viewport", list.transform).transform);
            return list;
        }

        /// <summary>A calendar: its popup (child 0, hidden), the date, and buttons for the day before and after.</summary>
        static CalendarController Calendar(string name, Transform parent)
        {
            GameObject go = Ui.Obj(name, parent);
            Ui.Obj("Popup", go.transform, false);
            CalendarController calendar = go.AddComponent<CalendarController>();
            calendar.dateTxt = Ui.Label("Date", go.transform);
            Ui.Btn("PreviousDay", go.transform, "<").onClick.AddPersistentListener(calendar, "PreviousDay");
            Ui.Btn("NextDay", go.transform, ">").onClick.AddPersistentListener(calendar, "NextDay");
            return calendar;
        }

        /// <summary>A prefab row with a component whose Text fields are children named after them.</summary>
        static GameObject Row<T>(string name) where T : MonoBehaviour
        {
            GameObject row = Player.Prefab(name);
            T item = row.AddComponent<T>();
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
                Button b = Ui.Btn("Chip" + values[i], parent, values[i].ToString());
                b.image.sprite = Ui.Art("chip_" + values[i]);
                chips[i] = b.gameObject.AddComponent<TChip>();
                typeof(TChip).GetField("chipValue").SetValue(chips[i], values[i]);
            }
            return chips;
        }

        static readonly int[] ChipValues = { 1, 5, 10, 50, 100, 500 };

        static List<AnimationCurve> SpinCurve()
        {
            return new List<AnimationCurve> { new AnimationCurve(new Vector2(0, 0), new Vector2(0.7f, 0.9f), new Vector2(1, 1)) };
        }

        /// <summary>A wheel ring: segments in the order given, each digit mapped to its segment.</summary>
        static T Ring<T>(string name, Transform parent, int segments, float secondsPerTurn, int turns) where T : MonoBehaviour
        {
            T ring = Ui.Add<T>(name, parent);
            var t = typeof(T);
            t.GetField("prize").SetValue(ring, Enumerable.Range(0, segments).ToList());
            t.GetField("animationCurves").SetValue(ring, SpinCurve());
            t.GetField("gameItemNumber").SetValue(ring, Enumerable.Range(0, segments).ToArray());
            t.GetField("swNum").SetValue(ring, secondsPerTurn);
            t.GetField("randomTime").SetValue(ring, turns);
            return ring;
        }

        public static void NotBuilt(string scene)
        {
            Root(scene);
        }

        public static void STW()
        {
            GameObject root = Root("GameSTW");
            root.AddComponent<AudioManager_STW>();
            GameSTW game = root.AddComponent<GameSTW>();
            Transform t = root.transform;
            game.gameName = "SPIN THE WHEEL";
            game.gameTimeLimit = 90;
            game.btnEnableSprite = Ui.Art("btn_on");
            game.btnDiableSprite = Ui.Art("btn_off");

            WheelController_STW wheel = Ui.Add<WheelController_STW>("Wheel", t);
            wheel.outerWheel = Ring<Wheel_STW>("OuterWheel", wheel.transform, 10, 1f, 3);
            GameObject centre = Ui.Obj("Centre", wheel.transform);
            centre.AddComponent<Animator>();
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

            GameObject chipImage = Player.Prefab("ChipImage");
            chipImage.AddComponent<Image>();
            GameObject seat = Player.Prefab("Seat");
            seat.AddComponent<Image>();
            seat.AddComponent<Button>();
            Button_STW seatButton = seat.AddComponent<Button_STW>();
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

            BetChipController_STW chips = Ui.Add<BetChipController_STW>("BetChips", t);
            chips.betChips = Chips<BetChip_STW>(chips.transform, ChipValues);
            chips.chipHighlight = Ui.Obj("ChipHighlight", chips.transform).transform;
            game.betChipsController = chips;

            game.timerTxt = Ui.Label("Timer", t);
            game.timerBG = Ui.Img("TimerBar", t);
            game.inplayTxt = Ui.Label("InPlay", t);
            game.winTxt = Ui.Label("Win", t);
            game.balanceTxt = Ui.Label("Balance", t);
            game.roomIDTxt = Ui.Label("RoomID", t);
            game.statusMsgTxt = Ui.Label("Status", t);
            game.instructionPanel = Ui.Obj("Instruction", t, false);
            Ui.Label("Text", game.instructionPanel.transform, "Pick a chip, then click a number. Right-click a number to undo.");

            ScoreCard_STW score = Ui.Add<ScoreCard_STW>("ScoreCard", t);
            score.gamehistoryObjs = new Transform[10];
            for (int i = 0; i < 10; i++)
            {
                Image slot = Ui.Img("Result" + i, score.transform);
                Ui.Label("Number", slot.transform);
                Ui.Img("Bonus", slot.transform, "bonus");
                score.gamehistoryObjs[i] = slot.transform;
            }
            score.bonusImages = Ui.Arts("bonus_x", 5);
            score.numberColors = Enumerable.Range(0, 10).Select(i => new Color(i / 10f, 0, 1 - i / 10f, 1)).ToArray();
            game.scoreCard = score;

            game.buttonBlocker = Ui.Obj("Blocker", t, false);
            game.infoLayer = Ui.Obj("InfoLayer", t).transform;
            Windialog_STW win = Ui.Add<Windialog_STW>("WinDialog", t, false);
            win.winTxt = Ui.Label("WinTxt", win.transform);
            win.winSingleTxt = Ui.Label("WinSingleTxt", win.transform);
            game.winDialog = win;

            InfoPanel_STW info = Ui.Add<InfoPanel_STW>("InfoPanel", t, false);
            Transform it = info.transform;
            info.closeBtn = Ui.Btn("Close", it, "Close");
            info.historyBtn = Ui.Btn("HistoryTab", it, "History");
            info.resultBtn = Ui.Btn("ResultTab", it, "Result");
            info.rulesBtn = Ui.Btn("RulesTab", it, "Rules");
            info.reportBtn = Ui.Btn("ReportTab", it, "Report");
            info.enableBtnBg = Ui.Art("tab_on");
            info.disableBtnBg = Ui.Art("tab_off");
            info.historyPanel = Ui.Obj("History", it, false);
            info.gameHistoryCont = List("List", info.historyPanel.transform);
            info.playTotalT = Ui.Label("PlayTotal", info.historyPanel.transform);
            info.wonTotalT = Ui.Label("WonTotal", info.historyPanel.transform);
            info.endPTotalT = Ui.Label("EndPointTotal", info.historyPanel.transform);
            info.resultPanel = Ui.Obj("Result", it, false);
            info.resultCont = List("List", info.resultPanel.transform);
            info.rulesPanel = Ui.Obj("Rules", it, false);
            Ui.Label("Text", info.rulesPanel.transform, "Bet on the digits 0-9; even and odd bet on five digits at once. The wheel stops on one digit.");
            info.reportPanel = Ui.Obj("Report", it, false);
            info.reportCont = List("List", info.reportPanel.transform);
            info.reportCalender0 = Calendar("From", info.reportPanel.transform);
            info.reportCalender1 = Calendar("To", info.reportPanel.transform);
            info.reportViewBtn = Ui.Btn("View", info.reportPanel.transform, "View");
            info.reportPrintBtn = Ui.Btn("Print", info.reportPanel.transform, "Print");
            info.historyloadingpanel = Ui.Obj("HistoryLoading", it, false);
            info.reportloadingpanel = Ui.Obj("ReportLoading", it, false);
            info.historyPrefab = Row<HistoryItem_STW>("HistoryItem");
            info.resultPrefab = Player.Prefab("ResultItem");
            info.reportPrefab = Row<ReportObj_STW>("ReportItem");
            game.infoPanel = info;
        }
    }
}
