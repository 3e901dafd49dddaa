/*
 * Defines the KPI vocabulary for missions and how a reported value is combined and tested; Mission
 * applies this to one KPI. A caller builds a Mission around an IMissionMessage, subscribes to
 * MissionCompleted and feeds each KPI event to ReceiveEvent. Mission ignores events of other KPI
 * types and folds each matching value into the message's CurrentValue. Once the target is met, it
 * marks itself and the message complete. All progress lives in the message object it was given,
 * which it updates through the interface.
 */
using System;

namespace Gravity.ColorRoad
{
    public enum KPICategory
    {
        Game,
        Level,
        Character,
        Pet,
        Weapon,
        Equipment,
        Fragment,
        Gachabox,
        Shop,
        Player,
    }

    // enum index is same as kpi.xlsx
    [ExcelSerializer.IgnoreEnumValidation]
    public enum KPIType
    {
        /// <summary>
        /// No member has an explicit value, so RankNumber is 0 and each later member is one more.
        /// Adding, removing or moving a member changes the number of every member after it.
        /// </summary>
        RankNumber,
        ViewRewardVideo,                  //990

        GulpPoliceNumber,                 // 	 990	吃了n个警察
        GuipWomanNumber,                  //	 990 吃了n个女孩
        GulpManNumber,                    //	 990 吃了n个男孩
        GulpTaxiNumber,                   //	 990 吃了n个出租车
        GulpSUVNumber,                    //	 990 吃了n个SUV
        GulpAmbulanceNumber,              //	 990 吃了n个救护车
        GulpPatrolNumber,                 //	 990 吃了n个巡逻车
        GulpPikaNumber,                   //	 990 吃了n个皮卡车
        GulpSeDanNumber,                  //	 990 吃了n个小车
        GulpApartmentNumber,              //	 990 吃掉n栋公寓
        GulpOfficeNumber,                 //	 990 吃掉n个摩天大楼
        GulpSkyTNumber,                   //	 990 吃掉n个电视塔
        GulpLandMarkNumber,               //	 990 吃掉n个社会标志性建筑
        GulpFactoryNumber,                //	 990 吃掉n:栋丁业大楼
        GulpHospitalNumber,               //	 990 吃掉n个医院
        GulpTreeNumber,                   //	 990 吃掉n颗树木
        GulpTelephoneNumber,              //	 990 吃掉n个电话亭
        GulpLampNumber,                   //	 990 吃掉n个路灯
        GulpTabelNumber,                  //	 990 吃掉n把椅子
        GulpUmbrellaNumber,               //	 990 吃掉n把遮阳伞
        GulpCancheNumber,                 //	 990 吃掉n把休息亭
        GulpBikeNumber,                   //	 990 吃掉n把自行车

        FinishedDailyMissionNumber,
        FinishedBattleModNumber,          //完成n次战斗模式
        FinishedSingleModNumber,          //	 990  完成n次单人模式
        FinishedClassicModNumber,         //	 990  完成n次经典模式
        BattleModNO1Number,               //	 990  战斗模式第一
        ClassicModNO1Number,              //	 990  经典模式第一
        CollectFregrantNumber,            //	 990  获得n个香品

        LevelTo,

        BattleModeScore,                  //900	单场获得n分
        ClassicModeScore,                 //900	单场获得n分 900
        SoloModeScore,                    // 900
        ClassicModeMaxLevel,              //900	到达第n关或lvln

        //【本局内】
        ClassicModeGulpBuilding,                  //900	在本局内吃掉了n栋建筑                   ->ClassicModeGulpBuildingNumber
        ClassicModeGulpHuman,             //900	在本局内吃掉n数20个+人（警察+路人）    ->ClassicModeGulpHumanNumber
        ClassicModeGulpCar,               //900	在本局内吃掉n个 车 （私家车+工程车）	    ->ClassicModeGulpCarNumber
        BattleModeGulpEnemy,              //900	在本局内吃掉n个 敌人                   ->BattleModeGulpEnemyNumber
        ClassicModeFiveCombo,             //900	经典模式 达到nCombo                   ->ClassicModeComboNumber
        BattleModeFiveCombo,              //900	战斗模式 达到nCombo                    ->BattleModeComboNumber

        //on alert function but not kpis
        InGameClassicModeGulpBuilding,
        InGameClassicModeGulpHuman,
        InGameClassicModeGulpCar,
        InGameClassicModeGulpEnemy,

        //玩家
        DailySignIn,                //~990	每日签到
        StartGameTimes,             //~990	游戏次数
        ChangeAndUseAvatar,         //980	选取、更换一个全新的头像
        ClaimedTermlyAvatar,        //X10	免费领取限时解锁的头像

        GameTime,                   //~900	玩的时长
        UnlockNewAvatar,            //X50、150、300	解锁头像n个
        UnlockNewHeadLable,         //X、X、X	解锁头饰n个X30、150、300
        BattleModeBeGulped,         //900	战斗模式被吞噬n次
        BattleModeLastRank,         //900	战斗模式达到最终排名n、第三/三/二/一名
        BattleModeCombo,            //900	战斗模式达到nCombo
        ClassicModeLastRank,        //900	经典模式达到最终排名n、第三/三/二/一名
        ClassicModeCombo,           //900	经典模式达到nCombo

        SoloModeSettleStar,         // 900     挑战模式打到n级
        AvatarCount,               // 980 激活头像的次数n次

        ChangeNameByEdit,          // 980 玩家昵称修改
        ChangeNameBySystem,        // 980 奶黄包玩家昵称修改
        SceneCount,                // 980  系列:场景上场

        ClassicModeBeGulpedCombo,  // 900 在不死的前提默 达到  连击数
        SoloModeSettleStar2,      // 900 关卡达到2星
        SoloModeSettleStar5,      // 900 300 关卡达到5星
        SoloModeSettleStar10,     // 900 关卡达到10星
        SoloModeSettleStar15,     // 900 关卡达到15星
        SoloModeSettleStar25,     // 900 关卡达到25星
        SoloModeSettleStar35,     // 900 300 关卡达到35星
        SoloModeSettleStar50,     // 900 关卡达到50星


    }

    /// <summary>
    /// Sets how Mission folds a reported value into CurrentValue. With CurrentValue 7 and a report
    /// of 5, Add gives 12, Overwrite gives 5 and OverTop keeps 7.
    /// </summary>
    public enum KPIValueOperation
    {
        Add,
        Overwrite,
        OverTop,
    }

    /// <summary>
    /// Picks how Mission.IsMet compares CurrentValue with the target. Never is 0, so a zeroed
    /// function never completes a mission through events.
    /// </summary>
    public enum KPICompleteFunction
    {
        Never,
        Less,
        LessEqual,
        Greater,
        GreaterEqual,
        Equal,
        NotEqual,
        Always
    }

    public enum MissionType
    {
        DailyMission,
        Achivement,
    }

    public enum AchivementMissionType
    {
        None,
        Game,
        Player,
    }

    /// <summary>
    /// Mission reads MissionID and rewrites CurrentValue and State on this object as events arrive.
    /// </summary>
    public interface IMissionMessage
    {
        int MissionID { get; set; }
        int CurrentValue { get; set; }
        MissionState State { get; set; }
    }

    /// <summary>
    /// ReceiveEvent takes the same KPIType and int pair as IServerService.UpdateObjectiveState.
    /// </summary>
    public interface IObjective
    {
        object Tag { get; }
        bool Completed { get; }
        void ReceiveEvent(KPIType type, int value);
        void OnComplete();
    }

    public interface ILevelObjective : IObjective
    {
        void OnCurrentComplete();
        bool CurrentLevelCompleted { get; }
    }

    /// <summary>
    /// A mission on one KPI: each reported value changes the message's CurrentValue by the
    /// operation, and the function compares it with the target. When it is met the message's state
    /// becomes Completed and MissionCompleted fires once with the mission ID.
    /// </summary>
    public class Mission : IObjective
    {
        /// <summary>
        /// Raised with message.MissionID each time OnComplete runs, which ReceiveEvent does within
        /// the call that meets the target.
        /// </summary>
        public event Action<int> MissionCompleted;

        private IMissionMessage message;
        private KPIType type;
        private KPIValueOperation operation;
        private KPICompleteFunction function;
        private int targetValue;

        /// <summary>
        /// Completed starts false whatever message.State already holds, and CurrentValue is left as
        /// found, so progress carries on from the stored value.
        /// </summary>
        public Mission(IMissionMessage message, KPIType type, KPIValueOperation operation, KPICompleteFunction function, int targetValue)
        {
            this.message = message;
            this.type = type;
            this.operation = operation;
            this.function = function;
            this.targetValue = targetValue;
        }

        /// <summary>
        /// Returns the message object itself, so a handler holding many objectives can tell which
        /// mission this is.
        /// </summary>
        public object Tag
        {
            get { return message; }
        }

        /// <summary>
        /// Only OnComplete sets this, and nothing here clears it, so a completed Mission stays
        /// completed.
        /// </summary>
        public bool Completed { get; private set; }

        public void ReceiveEvent(KPIType type, int value)
        {
            // Once the mission is completed it ignores every event, which freezes CurrentValue.
            // Events of any other KPI type are ignored too.
            if (Completed || type != this.type)
            {
                return;
            }

            switch (operation)
            {
                case KPIValueOperation.Add:
                    // In C#'s default unchecked context, a sum past int.MaxValue wraps to a
                    // negative number.
                    message.CurrentValue += value;
                    break;
                case KPIValueOperation.Overwrite:
                    message.CurrentValue = value;
                    break;
                case KPIValueOperation.OverTop:
                    // Keeps the highest value reported: stored 7 with a report of 5 stays 7, and
                    // with a report of 9 becomes 9.
                    message.CurrentValue = Math.Max(message.CurrentValue, value);
                    break;
            }

            // Tested after every matching event, even when the value did not change. With Always,
            // the first matching event completes the mission.
            if (IsMet(message.CurrentValue))
            {
                OnComplete();
            }
        }

        /// <summary>
        /// Public and without a guard of its own, so a direct call completes the mission regardless
        /// of the target, and each call raises MissionCompleted again.
        /// </summary>
        public void OnComplete()
        {
            Completed = true;
            // Moves the message to Completed only; nothing in Mission sets Claimed.
            message.State = MissionState.Completed;
            if (MissionCompleted != null)
            {
                MissionCompleted(message.MissionID);
            }
        }

        /// <summary>
        /// With target 10 and GreaterEqual, 9 gives false and 10 gives true; with Less, 9 gives
        /// true.
        /// </summary>
        private bool IsMet(int value)
        {
            switch (function)
            {
                case KPICompleteFunction.Less: return value < targetValue;
                case KPICompleteFunction.LessEqual: return value <= targetValue;
                case KPICompleteFunction.Greater: return value > targetValue;
                case KPICompleteFunction.GreaterEqual: return value >= targetValue;
                case KPICompleteFunction.Equal: return value == targetValue;
                case KPICompleteFunction.NotEqual: return value != targetValue;
                case KPICompleteFunction.Always: return true;
                // Never and any value outside the enum end up here, so such a mission never
                // completes through events.
                default: return false;
            }
        }
    }

}
