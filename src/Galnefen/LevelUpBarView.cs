/*
 * Drives an XP bar. SetValue turns a total XP into level values, using either a fixed XP per level
 * or a LinearTable, then writes the progress text, the level text and the animator's Progress
 * float. AnimateToNewValue counts the bar up to a higher total, either over a fixed time or at an
 * accelerating speed. At each level boundary it fires onLevelUp, triggers LevelUp and pauses. Each
 * run stores a fresh animId and quits after any await where the id has changed, which is how
 * SkipAnimation or a newer run cancels it.
 */
using BeastBreaker.Data;
using System;
using System.Threading.Tasks;
using TMPro;
using UnityAsync;
using UnityEngine;
using Galnefen.Attributes;

namespace Galnefen
{
    public class LevelUpBarView : MonoBehaviour
    {
        public enum LevelUpThresholdType { FixedXP, LinearTable }
        public enum LevelUpAnimType { FixedTime, Speed }

        /// <summary>
        /// The hashes are computed once, so per-frame animator calls do not hash the names again.
        /// </summary>
        private static readonly int PROGRESS_HASH = Animator.StringToHash("Progress");
        private static readonly int LEVEL_UP_HASH = Animator.StringToHash("LevelUp");

        //=================================================
        #region Fields
        //=================================================
        [Header("Threshold")]
        public LevelUpThresholdType thresholdType;
        [ShowIfEnum(nameof(thresholdType), nameof(LevelUpThresholdType.FixedXP))]
        public int xpPerLevel;
        [ShowIfEnum(nameof(thresholdType), nameof(LevelUpThresholdType.LinearTable))]
        public LinearTable linearTable;

        [Header("Animation")]
        [Cached()]
        public Animator animator;
        public LevelUpAnimType animType;
        [ShowIfEnum(nameof(animType), nameof(LevelUpAnimType.FixedTime))]
        public float animTime = 1f;
        [ShowIfEnum(nameof(animType), nameof(LevelUpAnimType.FixedTime))]
        public AnimationCurve animCurve = AnimationCurve.EaseInOut(0, 0, 1, 1);
        [ShowIfEnum(nameof(animType), nameof(LevelUpAnimType.Speed))]
        public float speed = 1f;
        [ShowIfEnum(nameof(animType), nameof(LevelUpAnimType.Speed))]
        public float acceleration = 1f;
        [ShowIfEnum(nameof(animType), nameof(LevelUpAnimType.Speed))]
        public bool doDecelerate;
        [ShowIfBool(nameof(doDecelerate))]
        public float decelSeconds = 0.25f;
        /// <summary>
        /// Seconds waited after each LevelUp trigger; zero or less skips the wait.
        /// </summary>
        public float pausePerLevel = 0.2f;

        [Header("Text")]
        public bool levelStartsAtOne = true;
        [Tooltip("{level} = current level\n" +
            "{xp} = current xp\n" +
            "{threshold} = next threshold\n" +
            "{cumulativeXP} = total xp across levels\n" +
            "{culumativeThreshold} = next threshold using cumulative math")]
        public string progressText = "{xp}/{threshold}";
        [Tooltip("{level} = current level\n" +
            "{xp} = current xp\n" +
            "{threshold} = next threshold\n" +
            "{cumulativeXP} = total xp across levels\n" +
            "{culumativeThreshold} = next threshold using cumulative math")]
        public string levelText = "{level}";
        public TMP_Text progressField;
        public TMP_Text levelField;

        /// <summary>
        /// isAnimating gates SkipAnimation, animId is the cancellation token compared after each
        /// await, and goalXp is the total that SkipAnimation jumps to.
        /// </summary>
        private bool isAnimating;
        private int animId;
        private int goalXp;

        #endregion

        //=================================================
        #region Events
        //=================================================
        public event Action<int> onGainXpTick;
        public event Action<int> onLevelUp;
        #endregion

        //=================================================
        #region Properties
        //=================================================
        public LevelUpValues values { get; private set; }
        public bool hasValue { get; private set; }
        #endregion

        //=================================================
        #region Unity
        //=================================================
        private void OnEnable()
        {
            // SetValue skips the text and animator writes while the object is inactive, so
            // re-applying the stored total here redraws the view once it becomes visible.
            if (hasValue)
            {
                SetValue(values.cumulative.xp);
            }
        }
        #endregion

        //=================================================
        #region Public methods
        //=================================================
        public LevelUpValues SetValue(int totalXP, int levelCap = -1)
        {
            // levelCap is handed to LevelUpValues.Calculate; the animation loops pass the current
            // level plus one. The result is stored and hasValue is set even when nothing is drawn.
            switch (thresholdType)
            {
                case LevelUpThresholdType.FixedXP:
                    if (xpPerLevel == 0)
                    {
                        Debug.LogError(name + ": Cannot calculate Level Up Values, XP Per Level is zero!", this);
                    }

                    values = LevelUpValues.Calculate(totalXP, xpPerLevel, levelCap);
                    break;
                case LevelUpThresholdType.LinearTable:
                    if (linearTable == null)
                    {
                        Debug.LogError(name + ": Cannot calculate Level Up Values, Linear Table is null!", this);
                    }

                    values = LevelUpValues.Calculate(totalXP, linearTable, levelCap);
                    break;
            }

            if (gameObject.activeInHierarchy)
            {
                // Progress text
                if (progressField != null)
                {
                    progressField.text = HandleTextReplacement(progressText, values);
                }

                // Level text
                if (levelField != null)
                {
                    levelField.text = HandleTextReplacement(levelText, values);
                }

                // Animator
                float progress = (float)values.current.xp / values.current.threshold;
                animator.SetFloat(PROGRESS_HASH, progress);
            }

            hasValue = true;

            return values;
        }

        private string HandleTextReplacement(string text, LevelUpValues values)
        {
            // With levelStartsAtOne off, the shown level is one lower, so a values.level of 3 is
            // displayed as 2.
            int level = levelStartsAtOne ? values.level : values.level - 1;

            text = text.Replace("{level}", level.ToString());
            text = text.Replace("{xp}", values.current.xp.ToString());
            text = text.Replace("{threshold}", values.current.threshold.ToString());
            text = text.Replace("{cumulativeXP}", values.cumulative.xp.ToString());
            text = text.Replace("{cumulativeThreshold}", values.cumulative.threshold.ToString());

            return text;
        }

        public async Task AnimateToNewValue(int totalXP)
        {
            if (!hasValue)
            {
                Debug.LogError("Trying to animate LevelUpBar, but it was never given a starting value", this);
            }

            if (totalXP < values.cumulative.xp)
            {
                Debug.LogError("LevelUpBar: Animating to a lower XP value is not currently supported!", this);
            }

            // The style is chosen by animType; a run that is not cancelled ends with SetValue on
            // the target total.
            switch (animType)
            {
                case LevelUpAnimType.FixedTime:
                    await AnimateOverFixedTime(totalXP, animTime);
                    break;
                case LevelUpAnimType.Speed:
                    await AnimateWithSpeed(totalXP);
                    break;
            }
        }

        /// <summary>
        /// Counts from the current cumulative XP to goalXp over time seconds. With the default ease
        /// curve, a start of 40, a goal of 140 and a time of 1, the curve gives 0.5 after 0.5
        /// seconds, so curXP is 90. AnimateWithSpeed also calls this method for its final slowdown;
        /// there animType is Speed, so the else branch eases with VoHelp.SmoothOutHard instead of
        /// animCurve.
        /// </summary>
        private async Task AnimateOverFixedTime(int goalXp, float time)
        {
            isAnimating = true;
            // Incrementing animId cancels any earlier run still awaiting, because its stored copy
            // no longer matches.
            animId++;

            int testAnimId = animId;

            this.goalXp = goalXp;

            int startCumulative = values.cumulative.xp;
            int lastXP = 0;
            LevelUpValues goal = values;

            float t = 0;
            while (t < time)
            {
                t += Time.deltaTime;
                float progress = Mathf.Clamp01(t / time);

                if (animType == LevelUpAnimType.FixedTime)
                {
                    progress = animCurve.Evaluate(progress);
                    // The curve can be edited to rise above 1, so its output is capped to keep
                    // from overshooting goalXp.
                    progress = Mathf.Min(progress, 1);
                }
                else
                {
                    progress = VoHelp.SmoothOutHard(progress);
                }

                int curXP = Mathf.RoundToInt(Mathf.Lerp(startCumulative, goalXp, progress));

                // With the cap one level above goal.level, the inner loop handles one level per
                // pass and raises goal each time, so onLevelUp fires for each level crossed, even
                // when one frame crosses several.
                LevelUpValues tempValues = SetValue(curXP, goal.level + 1);
                animator.SetFloat(PROGRESS_HASH, (float)tempValues.current.xp / tempValues.current.threshold);

                while (tempValues.level == goal.level + 1)
                {
                    onLevelUp?.Invoke(tempValues.level);

                    await PlayLevelUpAnimation();
                    // Every await is followed by this check, so a skipped or superseded run stops
                    // without touching the view again.
                    if (testAnimId != animId)
                    {
                        return;
                    }

                    // After the pause, the bar shows the XP that GetXPForLevel gives for the new
                    // level and holds it for one frame before the rest is applied.
                    SetValue(GetXPForLevel(tempValues.level));

                    await Await.NextUpdate();
                    if (testAnimId != animId)
                    {
                        return;
                    }

                    goal = tempValues;
                    tempValues = SetValue(curXP, goal.level + 1);
                }

                // A tick fires only when the rounded XP has risen since the last tick and is
                // nonzero, so frames where rounding leaves the value unchanged send nothing.
                if (lastXP < curXP)
                {
                    if (curXP != 0)
                    {
                        lastXP = curXP;
                        onGainXpTick?.Invoke(curXP);
                    }
                }

                await Await.NextUpdate();
                if (testAnimId != animId)
                {
                    return;
                }
            }

            // Lands the bar exactly on goalXp, whatever rounding the last frame produced.
            SetValue(goalXp);

            isAnimating = false;
        }

        /// <summary>
        /// Advances a float XP counter whose speed grows by acceleration each second. For example,
        /// with speed 1, acceleration 1 and a 0.5 second frame, curSpeed becomes 1.5 and progressXP
        /// gains 0.75.
        /// </summary>
        private async Task AnimateWithSpeed(int goalXp)
        {
            isAnimating = true;
            animId++;

            int testAnimId = animId;

            this.goalXp = goalXp;

            float progressXP = values.cumulative.xp;
            float curSpeed = speed;

            LevelUpValues goal = values;
            int lastXP = 0;

            progressXP++;

            while (progressXP < goalXp)
            {
                curSpeed += Time.deltaTime * acceleration;
                progressXP += curSpeed * Time.deltaTime;
                // The clamp keeps the last step from passing goalXp, which also ends the loop.
                progressXP = Mathf.Min(progressXP, goalXp);

                // Once we're within decel threshold, do animation over the remaining time
                if (doDecelerate && Mathf.Abs(goalXp - progressXP) / curSpeed < decelSeconds)
                {
                    // Remaining time is distance over speed. With 10 XP left at 50 per second that
                    // is 0.2 seconds, under the default 0.25, so the rest runs in
                    // AnimateOverFixedTime, which takes a new animId, and this run returns.
                    await AnimateOverFixedTime(goalXp, decelSeconds);
                    return;
                }

                int roundedXP = Mathf.RoundToInt(progressXP);

                LevelUpValues tempValues = SetValue(roundedXP, goal.level + 1);

                while (tempValues.level == goal.level + 1)
                {
                    onLevelUp?.Invoke(tempValues.level);

                    await PlayLevelUpAnimation();
                    if (testAnimId != animId)
                    {
                        return;
                    }

                    SetValue(GetXPForLevel(tempValues.level));

                    await Await.NextUpdate();
                    if (testAnimId != animId)
                    {
                        return;
                    }

                    goal = tempValues;
                    tempValues = SetValue(roundedXP, goal.level + 1);

                    // After a level-up, the tick baseline becomes the XP within the new level, and
                    // the next check compares roundedXP against it.
                    lastXP = tempValues.current.xp;
                }

                if (lastXP < roundedXP && roundedXP != 0)
                {
                    lastXP = roundedXP;
                    onGainXpTick?.Invoke(roundedXP);
                }

                await Await.NextUpdate();
                if (testAnimId != animId)
                {
                    return;
                }
            }

            SetValue(goalXp);

            isAnimating = false;
        }

        public async Task PlayLevelUpAnimation()
        {
            // Each level-up is shown by the trigger and then held for pausePerLevel seconds before
            // counting resumes.
            animator.SetTrigger(LEVEL_UP_HASH);

            if (pausePerLevel > 0)
            {
                await Await.Seconds(pausePerLevel);
            }
        }

        public void SkipAnimation()
        {
            if (!isAnimating)
            {
                return;
            }

            // Bumping animId makes the running loop return at its next check, and the bar jumps
            // straight to the stored goalXp.
            animId++;

            isAnimating = false;
            SetValue(goalXp);
        }
        #endregion

        private int GetXPForLevel(int level)
        {
            switch (thresholdType)
            {
                case LevelUpThresholdType.FixedXP:
                    return LevelUpValues.CalculateXPForLevel(level, xpPerLevel);
                case LevelUpThresholdType.LinearTable:
                    return LevelUpValues.CalculateXPForLevel(level, linearTable);
            }

            return 0;
        }
    }
}
