/*
 * Runs one round of drawing numbered balls. It picks a ball count and a title from the game type,
 * spawns pooled balls into the drum, and then hands out draws on request. FixedUpdate leaves Idle
 * once CMetaData holds a game type, builds and shuffles the number lists, and releases one ball
 * per m_BallRelease seconds. When the count is reached it switches to Playing. DrawBall indexes
 * m_Balls by number, so every ball must have spawned first. Balls come from the CBallObjects pool,
 * and draw tallies are saved through CMetaData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CBallManager : MonoBehaviour
{
    public enum _BallColour
    {
        White = 0,
        Cyan = 1,
        Pink = 2,
        Green = 3,
        Yellow = 4,
        Blue = 5,
        Red = 6,
        Orange = 7,
        Grey = 8,
        Black = 9
    }

    public enum _State
    {
        Idle = 0,
        Spawning = 1,
        Playing = 2
    }

    public _State m_State;

    public GameObject m_BallPrefab;

    public GameObject m_Center;
    public GameObject m_CenterDrawHole;
    public GameObject m_PressButtonOn;
    public GameObject m_PressButtonOff;

    public GameObject m_DrawenUI;

    /// <summary>
    /// CBall reads this every fixed step as the distance from m_Center at which a ball bounces
    /// back.
    /// </summary>
    public float m_Radius = 300f;
    /// <summary>
    /// Seconds between spawned balls; SpawnBalls reloads its countdown from this.
    /// </summary>
    public float m_BallRelease = 0.1f;

    public List<GameObject> m_SpawnPoints = new List<GameObject>();
    public List<GameObject> m_Balls = new List<GameObject>();
    public List<GameObject> m_TubeBallCenters = new List<GameObject>();
    /// <summary>
    /// Drawn balls, newest first. DrawBall inserts the previous selection at index 0, and
    /// UpdateBallsInTheTube shows only as many balls as there are m_TubeBallCenters.
    /// </summary>
    public List<GameObject> m_BallsInTheTube = new List<GameObject>();

    public List<ComponentMessenger.MessageData> m_OnFinishSpawnMessages = new List<ComponentMessenger.MessageData>();
    public List<ComponentMessenger.MessageData> m_OnDrawnAllBallsMessages = new List<ComponentMessenger.MessageData>();

    public CSpriteQuad m_Title;

    /// <summary>
    /// The Idle state sets this from the game type. It sizes both shuffled lists, ends spawning,
    /// and limits when ResetPressButton re-enables the button.
    /// </summary>
    private int m_MaxBallCount = 1;

    public int m_DrawBallID;

    public CBaseBitmapFont m_DrawBallIDLabel;

    public CBaseBitmapFont m_DrawBallAmountLabel;

    /// <summary>
    /// m_AppearBallOrder gives the number of the nth spawned ball. m_DrawOrder is a separate
    /// shuffle of 1..m_MaxBallCount, used as one-based indexes into m_Balls, so the draw sequence
    /// does not follow spawn order.
    /// </summary>
    private List<int> m_AppearBallOrder = new List<int>();
    private List<int> m_DrawOrder = new List<int>();

    private float m_InternalBallReleaseTimer;
    private int m_CurrentBallCount;

    private GameObject m_PrevSelection;

    /// <summary>
    /// Holds 100 entries. readonly fixes only the array reference, so the elements can still be
    /// reassigned.
    /// </summary>
    public readonly string[] LINGO = new string[]
    {
        "Kelly's Eye", "One Little Duck", "Cup of Tea", "Knock At The Door", "Man Alive",
        "Tom's Tricks", "Lucky", "Garden Gate", "Doctor's Orders", "PM's Den",
        "Legs Eleven", "One Dozen", "Unlucky for Some", "Valentines Day", "Young and Keen",
        "Sweet Sixteen", "Dancing Queen", "Coming of Age", "Goodbye Teens", "One Score",
        "Key of the Door", "Two Little Ducks", "Thee and Me", "Two Dozen", "Duck and Dive",
        "Pick and Mix", "Gateway to Heaven", "Over Weight", "Rise and Shine", "Dirty Gertie",
        "Get up and Run", "Buckle my Shoe", "Dirty Knee", "Ask for More", "Jump and Jive",
        "Three Dozen", "More Than Eleven", "Christmas Cake", "Steps", "Naughty Forty",
        "Time for Fun", "Whinney The Poo", "Down on your Knees", "Droopy Draws", string.Empty,
        "Up to Tricks", "Four and Severn", "Four Dozen", "P.C.", "half a Century",
        "Tweak of the Thumb", "Danny La Rue", "Stuck in the Tree", "Clean the Floor", "Snakes Alive",
        "Was She worth it", "Heinz Varieties", "Make Them Wait", "Brighton Line", "Five Dozen",
        "Baker's Bun", "Turn on the Screw", "Tickle Me", "Red Raw", "Old Age Pension",
        "Clickety Click", "Made in Heaven", "Saving Grace", "Either Way Up", "Three Score and Ten",
        "Bang on the Drum", "Six Dozen", "Queen B", "Candy Store", "Strive and Strive",
        "Trombones", "Sunset Strip", "Heavens Gate", "One More Time", "Eight and Blank",
        "Stop and Run", "Straight on Through", "Time for Tea", "Seven Dozen", "Staying Alive",
        "Between the Sticks", "Torquay in Devon", "Two Fat Ladies", "Nearly There", string.Empty,
        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,
        string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
    };

    /// <summary>
    /// Resets the counters and both orders so a re-enabled manager starts a new round from Idle.
    /// Objects already in m_Balls are not touched here.
    /// </summary>
    private void OnEnable()
    {
        m_State = _State.Idle;
        m_InternalBallReleaseTimer = 0f;
        m_PrevSelection = null;
        m_CurrentBallCount = 0;
        m_DrawBallID = 0;
        m_AppearBallOrder.Clear();
        m_DrawOrder.Clear();
    }

    private void FixedUpdate()
    {
        switch (m_State)
        {
            case _State.Idle:
                {
                    if (CMetaData.Instance.m_GameType != CMetaData._GameType.None)
                    {
                        if (CMetaData.Instance.m_GameType == CMetaData._GameType.Bingo)
                        {
                            CAnalytics.Instance.LogEvent("gametype", "bingo");

                            m_MaxBallCount = 99;
                            m_Title.UpdateResource("main_gametype_bingo.png");
                            m_DrawenUI.SetActive(true);
                        }
                        else if (CMetaData.Instance.m_GameType == CMetaData._GameType.Keno)
                        {
                            m_MaxBallCount = 80;
                            m_Title.UpdateResource("main_gametype_keno.png");
                            m_DrawenUI.SetActive(true);
                            CAnalytics.Instance.LogEvent("gametype", "keno");

                        }
                        else if (CMetaData.Instance.m_GameType == CMetaData._GameType.Lottery)
                        {
                            m_MaxBallCount = 49;
                            m_Title.UpdateResource("main_gametype_lottery.png");
                            m_DrawenUI.SetActive(true);
                            CAnalytics.Instance.LogEvent("gametype", "lottery");

                        }
                        else if (CMetaData.Instance.m_GameType ==
                                 CMetaData._GameType.UserDefined)
                        {
                            m_MaxBallCount = CMetaData.Instance.DefinedAmount;
                            m_Title.UpdateResource("main_gametype_user.png");
                            m_DrawenUI.SetActive(true);
                            CAnalytics.Instance.LogEvent("gametype", "userdefined");

                        }
                        else if (CMetaData.Instance.m_GameType == CMetaData._GameType.Dice)
                        {
                            m_MaxBallCount = 60;
                            m_Title.UpdateResource("main_gametype_dice.png");
                            m_DrawenUI.SetActive(false);
                            CAnalytics.Instance.LogEvent("gametype", "dice");

                        }
                        else if (CMetaData.Instance.m_GameType ==
                                 CMetaData._GameType.TrueFalse)
                        {
                            m_MaxBallCount = 30;
                            m_Title.UpdateResource("main_gametype_truefalse.png");
                            m_DrawenUI.SetActive(false);
                            CAnalytics.Instance.LogEvent("gametype", "truefalse");

                        }
                        else if (CMetaData.Instance.m_GameType ==
                                 CMetaData._GameType.TickCross)
                        {
                            m_MaxBallCount = 30;
                            m_Title.UpdateResource("main_gametype_tickcross.png");
                            m_DrawenUI.SetActive(false);
                            CAnalytics.Instance.LogEvent("gametype", "tickcross");

                        }

                        // Both lists get 1..m_MaxBallCount, e.g. 1..49 for lottery, and are
                        // shuffled independently. m_DrawOrder is only cleared in OnEnable, so each
                        // round depends on that reset.
                        m_AppearBallOrder.Clear();
                        for (int i = 1; i <= m_MaxBallCount; i++)
                        {
                            m_AppearBallOrder.Add(i);
                            m_DrawOrder.Add(i);
                        }

                        Util.ShuffleList(m_AppearBallOrder, 1000);

                        Util.ShuffleList(m_DrawOrder, 1000);

                        m_State = _State.Spawning;
                    }
                }
                break;
            case _State.Spawning:
                {
                    // Each fixed step may add at most one ball.
                    if (CMetaData.Instance.m_GameType != CMetaData._GameType.None)
                    {
                        SpawnBalls();
                    }
                    
                }
                break;
            case _State.Playing:
                {
                   
                }
                break;
        }
    }

    /// <summary>
    /// The timer starts at 0, so the first ball appears on the first call and the rest follow one
    /// per m_BallRelease. For example, 49 balls at 0.1 s take about 4.8 s. The finish messages fire
    /// once, right after the last ball and before the state turns Playing.
    /// </summary>
    private void SpawnBalls()
    {
        m_InternalBallReleaseTimer -= Time.deltaTime;
        if (m_InternalBallReleaseTimer <= 0f)
        {
            m_InternalBallReleaseTimer = m_BallRelease;
            AddBall(m_CurrentBallCount);
            m_CurrentBallCount++;

            if (m_CurrentBallCount >= m_MaxBallCount)
            {
                Util.ProcessMessages(ref m_OnFinishSpawnMessages);
                m_InternalBallReleaseTimer = 0f;
                m_State = _State.Playing;

                
            }
        }
    }

    private void AddBall(int _id)
    {
        // The integer Random.Range excludes its upper bound. With no spawn points it returns 0,
        // and the Count check then skips this ball.
        int _ran = UnityEngine.Random.Range(0, m_SpawnPoints.Count);
        if (m_SpawnPoints.Count > 0 && m_SpawnPoints[_ran] != null)
        {
            Vector3 _newPos = m_SpawnPoints[_ran].transform.position;

            // Balls are taken from the 99-object pool by spawn index, so _id must stay below 99.
            GameObject _ball = CBallObjects.Instance.m_Balls[_id];
            _ball.transform.position = _newPos;
            // The position is set before activation so that CBall.OnEnable records the spawn
            // point. The state is forced to InPlay afterwards, replacing the Spawning that
            // OnEnable set.
            _ball.SetActive(true);

            m_Balls.Add(_ball);

            CBall _ballComp = _ball.GetComponent<CBall>();
            if (_ballComp != null)
            {
                _ballComp.m_State = CBall._State.InPlay;
                // The newest entry in m_Balls takes the matching shuffled number. Its depth base
                // is its count plus 10, so the third ball gets base 13.
                _ballComp.m_ActualNumber = m_AppearBallOrder[m_Balls.Count - 1];
                _ballComp.UpdateZOverride(m_AppearBallOrder[m_Balls.Count - 1], m_Balls.Count + 10f);

                // These branches run after UpdateZOverride and replace its number-based images.
                // Dice uses number % 6: 13 % 6 = 1 gives dice_2 on blue, so 60 balls show each
                // face ten times.
                if (CMetaData.Instance.m_GameType == CMetaData._GameType.Dice)
                {
                    int _mod = _ballComp.m_ActualNumber % 6;

                    if (_mod == 0)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_red.png");
                        _ballComp.m_Number.UpdateResource("numbers/dice_1.png");
                    }
                  
                    if (_mod == 1)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_blue.png");
                        _ballComp.m_Number.UpdateResource("numbers/dice_2.png");
                    }

                    if (_mod == 2)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_gray.png");
                        _ballComp.m_Number.UpdateResource("numbers/dice_3.png");
                    }

                    if (_mod == 3)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_aqua.png");
                        _ballComp.m_Number.UpdateResource("numbers/dice_4.png");
                    }

                    if (_mod == 4)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_yellow.png");
                        _ballComp.m_Number.UpdateResource("numbers/dice_5.png");
                    }

                    if (_mod == 5)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_black.png");
                        _ballComp.m_Number.UpdateResource("numbers/dice_6.png");
                    }
                }
                else if (CMetaData.Instance.m_GameType == CMetaData._GameType.TrueFalse)
                {
                    // Even numbers show true and odd numbers show false, so 30 balls split 15 and
                    // 15. TickCross below works the same way with tick and cross.
                    int _mod = _ballComp.m_ActualNumber % 2;

                    if (_mod == 0)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_white.png");
                        _ballComp.m_Number.UpdateResource("numbers/true.png");
                    }

                    if (_mod == 1)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_purple.png");
                        _ballComp.m_Number.UpdateResource("numbers/false.png");
                    }
                }
                else if (CMetaData.Instance.m_GameType == CMetaData._GameType.TickCross)
                {
                    int _mod = _ballComp.m_ActualNumber % 2;

                    if (_mod == 0)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_green.png");
                        _ballComp.m_Number.UpdateResource("numbers/tick.png");
                    }

                    if (_mod == 1)
                    {
                        _ballComp.m_Ball.UpdateResource("ball_red.png");
                        _ballComp.m_Number.UpdateResource("numbers/cross.png");
                    }
                }
                
            }
        }
    }

    public void DrawBall(string _arguments)
    {
        // The previously drawn ball is hidden and pushed to the front of the tube list before the
        // new one is chosen.
        if (m_PrevSelection != null)
        {
            m_PrevSelection.SetActive(false);
            m_BallsInTheTube.Insert(0, m_PrevSelection);
        }

        // m_DrawOrder holds 1..m_MaxBallCount shuffled, so subtracting one yields each index of
        // m_Balls exactly once per round.
        GameObject _drawnBall = m_Balls[m_DrawOrder[m_DrawBallID] - 1];
        
        if (_drawnBall != null)
        {
            _drawnBall.transform.position = m_CenterDrawHole.transform.position;

            CBall _ballComp = _drawnBall.GetComponent<CBall>();
            if (_ballComp != null)
            {
                // Selected stops CBall's movement, which only runs in InPlay. Alpha is set to 0
                // before the draw messages run.
                _ballComp.m_State = CBall._State.Selected;
                _ballComp.SetAlpha(0f);

                Util.ProcessMessages(ref _ballComp.m_OnDrawMessages);

                _ballComp.m_Number.m_InternalQuadData.m_GameObject.transform.rotation =
                    Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(-30f, 30f));

                // The amount label shows the persisted tally from CMetaData after this draw, e.g.
                // 1 the first time a number is ever drawn.
                m_DrawBallIDLabel.Text(_ballComp.m_ActualNumber.ToString(), true);

                int _amount = CMetaData.Instance.SetAndGetBallCount(_ballComp.m_ActualNumber);

                m_DrawBallAmountLabel.Text(_amount.ToString(), true);
            }

            m_PrevSelection = _drawnBall;
        }

        // Once every position of the draw order has been used, the all-drawn messages are sent.
        m_DrawBallID++;
        if (m_DrawBallID >= m_AppearBallOrder.Count)
        {
            Util.ProcessMessages(ref m_OnDrawnAllBallsMessages);
        }

        // The press button stays off until ResetPressButton turns it back on.
        m_PressButtonOn.SetActive(false);
        m_PressButtonOff.SetActive(true);

        UpdateBallsInTheTube();
    }

    public void ResetPressButton(string _arguments)
    {
        // After draw k the tube holds k - 1 balls. With 49 balls, the button comes back after
        // draws 1 to 48 and stays off after the 49th.
        if (m_BallsInTheTube.Count < m_MaxBallCount - 1)
        {
            m_PressButtonOn.SetActive(true);
            m_PressButtonOff.SetActive(false);
        }
    }

    private void UpdateBallsInTheTube()
    {
        // All tube balls are hidden first. Then one ball per slot is shown, newest at slot 0, and
        // older balls stay hidden. A null slot leaves its ball hidden.
        for (int i = 0; i < m_BallsInTheTube.Count; i++)
        {
            m_BallsInTheTube[i].SetActive(false);
        }

        for (int i = 0; i < m_TubeBallCenters.Count; i++)
        {
            if (i < m_BallsInTheTube.Count && m_TubeBallCenters[i] != null)
            {
                m_BallsInTheTube[i].transform.position = m_TubeBallCenters[i].transform.position;
                m_BallsInTheTube[i].SetActive(true);
            }
        }
    }

    public void DeleteAllBalls(string _arguments)
    {
        // Pooled objects are only deactivated and marked Hidden, not destroyed, so they stay in
        // the CBallObjects list. m_State, m_PrevSelection and the draw counter are not changed
        // here.
        m_BallsInTheTube.Clear();

        for (int i = m_Balls.Count - 1; i >= 0; i--)
        {
            m_Balls[i].SetActive(false);
            CBall _ballComp = m_Balls[i].GetComponent<CBall>();
            if (_ballComp != null)
            {
                _ballComp.m_State = CBall._State.Hidden;
            }
        }
        m_Balls.Clear();
    }

    public bool QuitButtonRule()
    {
        // Outside Playing nothing happens and false is returned. In Playing, the fullscreen ad
        // call comes first, then every ball is removed and true is returned.
        if (m_State != _State.Playing)
        {
            return false;
        }

        CGoogleAds.Instance.ForceShowFullscreen(string.Empty);

        DeleteAllBalls(string.Empty);

        return true;
    }
}
