/*
 * Runs a clock-arithmetic round. An analog clock is animated to a random time and a signed
 * hour-and-minute offset is shown. After a button press reveals the choices, the player picks the
 * resulting time from the answer buttons. QuestionPanel.MakeQuestion sets the clock, then the
 * offset, then the answers, and these steps share the current, offset and answer times through
 * private fields. Each answer, right or wrong, builds a new question, and the correct-answer count
 * selects one of three level scales that set the minute step and hour span.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class G4_5_GC : InGame<G4_5_GC>
{
    [System.Serializable]
    public class QuestionPanel
    {
        /// <summary>
        /// Sign of the shown offset, read by CalcTime; SetAnswer also reassigns it for each wrong
        /// choice.
        /// </summary>
        private enum PlusMinus
        {
            Plus = 1,
            Minus = -1
        }
        PlusMinus pm;
        public GameObject questionPanel;
        public GameObject answerPanel;
        public GameObject[] aPanels;
        public GameObject hour;
        public GameObject minute;
        public GameObject clock;
        public GameObject operater;
        public GameObject qTxt;
        public List<GameObject> answerBtn = new List<GameObject>();
        [System.NonSerialized]
        public int targetAPanel;
        [System.NonSerialized]
        public int levelScale;

        private int currentHour;
        private int currentMinute;
        private int passedHour;
        private int passedMinute;
        private int answerHour;
        private int answerMinute;
        private List<int> tmpTime = new List<int>();
        private List<string> answerList = new List<string>();

        /// <summary>
        /// Zero-pads both parts to two digits, so 9 and 5 give "09 : 05". CheckResult compares
        /// button text against this same format.
        /// </summary>
        string TimeString(int _hour, int _minute)
        {
            if (_hour < 10 && _minute < 10)
            {
                return "0" + _hour + " : " + "0" + _minute;
            }
            else if (_minute < 10)
            {
                return _hour + " : " + "0" + _minute;
            }
            else if (_hour < 10)
            {
                return "0" + _hour + " : " + _minute;
            }
            else
            {
                return _hour + " : " + _minute;
            }
        }
        /// <summary>
        /// Appends the chosen panel's children in child order without clearing first, so the _idx
        /// passed to CheckResult is a child index.
        /// </summary>
        public void PanelButtonSet()
        {
            for (int i = 0; i < this.aPanels[targetAPanel].transform.childCount; i++)
            {
                this.answerBtn.Add(this.aPanels[targetAPanel].transform.GetChild(i).gameObject);
            }
        }
        /// <summary>
        /// The hands are reset before tweening so each rotation starts from zero. Minutes are whole
        /// multiples of the level's step; a step of 15 gives 0, 15, 30 or 45. The hour hand also
        /// advances half a degree per minute, so 3:30 turns it to -105 degrees.
        /// </summary>
        void SetClock()
        {
            this.hour.transform.rotation = Quaternion.Euler(0, 0, 0);
            this.minute.transform.rotation = Quaternion.Euler(0, 0, 0);

            currentHour = Random.Range(1, 13);
            currentMinute = Random.Range(0, 60 / Define.G4_5Define.minuteScale[levelScale]) * Define.G4_5Define.minuteScale[levelScale];

            iTween2.RotateTo(hour, iTween2.Hash("z", -(currentHour * 30 + currentMinute * 0.5f), "time", 0.5f));
            iTween2.RotateTo(minute, iTween2.Hash("z", -(currentMinute * 6), "time", 0.5f));
        }
        void SetPassedTime()
        {
            // Plus is chosen when a draw from 0 to 9 exceeds minusScale, so a larger minusScale
            // makes subtraction more likely.
            if (Random.Range(0, 10) > Define.G4_5Define.minusScale)
                pm = PlusMinus.Plus;
            else
                pm = PlusMinus.Minus;

            // Redraws until the offset is not zero; the i-- repeats the single pass.
            for (int i = 0; i < 1; i++)
            {
                passedHour = Random.Range(0, Define.G4_5Define.hourScale[levelScale]);
                passedMinute = Random.Range(0, 60 / Define.G4_5Define.minuteScale[levelScale]) * Define.G4_5Define.minuteScale[levelScale];
                if (passedHour == 0 && passedMinute == 0)
                    i--;
            }

            if (pm == PlusMinus.Plus)
            {
                operater.GetComponent<Text>().text = "+";
            }
            else if (pm == PlusMinus.Minus)
            {
                operater.GetComponent<Text>().text = "-";
            }
            qTxt.GetComponent<Text>().text = this.TimeString(passedHour, passedMinute);
        }
        /// <summary>
        /// Applies pm to the time with one carry or borrow between minutes and hours and keeps
        /// hours in 1 to 12. For example, 11:45 plus 2:30 gives 13:75, then 14:15, then 2:15.
        /// Likewise, 1:10 minus 2:30 gives -1:-20, then -2:40, then 10:40.
        /// </summary>
        void CalcTime(int _curHour, int _curMinute, int _calcHour, int _calcMinute)
        {
            tmpTime.Clear();
            if (pm == PlusMinus.Plus)
            {
                _curHour += _calcHour;
                _curMinute += _calcMinute;
                if (_curMinute >= 60)
                {
                    _curHour++;
                    _curMinute = _curMinute - 60;
                }
                if (_curHour >= 13)
                {
                    _curHour = _curHour - 12;
                }
            }
            else if (pm == PlusMinus.Minus)
            {
                _curHour -= _calcHour;
                _curMinute -= _calcMinute;
                if (_curMinute < 0)
                {
                    _curHour--;
                    _curMinute += 60;
                }
                if (_curHour <= 0)
                {
                    _curHour += 12;
                }
            }
            tmpTime.Add(_curHour);
            tmpTime.Add(_curMinute);
        }
        void SetAnswer()
        {
            answerList.Clear();
            CalcTime(currentHour, currentMinute, passedHour, passedMinute);
            // The correct time is kept in its own fields because the CalcTime calls for the wrong
            // choices overwrite tmpTime.
            answerHour = tmpTime[0];
            answerMinute = tmpTime[1];
            answerList.Add(TimeString(tmpTime[0], tmpTime[1]));
            for (int i = 1; i < answerBtn.Count; i++)
            {
                // Random.Range(0, 1) on ints returns 0, so each wrong choice differs from the
                // answer only by a stepped number of minutes, with an even chance of either sign.
                int calcHour = Random.Range(0, 1);
                int calcMinute = Random.Range(0, 60 / Define.G4_5Define.minuteScale[levelScale]) * Define.G4_5Define.minuteScale[levelScale];
                if (Random.Range(0, 10) > 4)
                    pm = PlusMinus.Plus;
                else
                    pm = PlusMinus.Minus;

                CalcTime(answerHour, answerMinute, calcHour, calcMinute);
                // A duplicate, including a zero offset that reproduces the answer itself, is
                // redrawn by repeating the index. The loop therefore ends only when there is one
                // distinct time per button.
                if (!answerList.Contains(TimeString(tmpTime[0], tmpTime[1])))
                {
                    answerList.Add(TimeString(tmpTime[0], tmpTime[1]));
                }
                else
                {
                    i--;
                }
            }

            // Swaps index 0 with a random index once per entry, so the correct time, added first,
            // can end up on any button.
            for (int i = 0; i < answerList.Count; i++)
            {
                int rand = Random.Range(0, answerList.Count);
                string tmp = answerList[0];
                answerList[0] = answerList[rand];
                answerList[rand] = tmp;
            }
            // Each button's label is its first child's Text, and answerList holds exactly
            // answerBtn.Count entries at this point.
            for (int i = 0; i < answerBtn.Count; i++)
            {
                answerBtn[i].transform.GetChild(0).GetComponent<Text>().text = answerList[i];
            }
        }

        public void MakeQuestion()
        {
            this.SetClock();
            this.SetPassedTime();
            this.SetAnswer();
        }
        public bool CheckResult(int _idx)
        {
            return (answerBtn[_idx].transform.GetChild(0).GetComponent<Text>().text == this.TimeString(answerHour, answerMinute)) ? true : false;
        }
        /// <summary>
        /// Must run before the first MakeQuestion, because SetAnswer needs the buttons collected
        /// here.
        /// </summary>
        public void InitGame()
        {
            this.PanelButtonSet();
            this.levelScale = 0;
            this.clock.transform.rotation = Quaternion.Euler(0, 0, 0);
        }
    }

    public QuestionPanel qPanel = new QuestionPanel();

    private int sCount;

    /// <summary>
    /// Swaps the question view for the answer buttons; it does nothing outside the schedule state.
    /// </summary>
    public void MemorizedBtn()
    {
        if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
            return;

        qPanel.questionPanel.SetActive(false);
        qPanel.answerPanel.SetActive(true);
    }

    public void OnButtonClicked(int _idx)
    {
        if (SingleTon<G_Command>.instance.state != G_Command.CommandState.isPlayGameSchedule)
            return;

        if (qPanel.CheckResult(_idx))
        {
            OnSuccess();
        }
        else
        {
            OnFail();
        }
    }

    /// <summary>
    /// Each new question starts on the question view with the answer buttons hidden, and the level
    /// scale is updated before generation reads it.
    /// </summary>
    void MakeQuestion()
    {
        qPanel.questionPanel.SetActive(true);
        qPanel.answerPanel.SetActive(false);

        this.LevelScale(sCount);
        qPanel.MakeQuestion();
    }

    /// <summary>
    /// Thresholds come from the table row for the current level grade: below levelScale0 gives 0,
    /// below levelScale1 gives 1, and anything else gives 2. The result is also stored in
    /// qPanel.levelScale, which is what the question code reads.
    /// </summary>
    private int LevelScale(int _sCount)
    {
        if (_sCount < Define.G4_5Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0)
        {
            return qPanel.levelScale = 0;
        }
        else if (_sCount >= Define.G4_5Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0 && _sCount < Define.G4_5Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale1)
        {
            return qPanel.levelScale = 1;
        }
        else
            return qPanel.levelScale = 2;
    }

    void OnSuccess()
    {
        // Raised before the next question so the level scale can step up immediately.
        sCount++;

        AddCorrectQuestion();

        MakeQuestion();
    }

    void OnFail()
    {
        AddWrongQuestion();

        MakeQuestion();
    }

    void InitGame()
    {
        qPanel.InitGame();
        sCount = 0;
    }

    void LateUpdate()
    {
        this.InGameUpdate();
    }

    void Update()
    {
        G_Command command = SingleTon<G_Command>.instance;

        switch (command.state)
        {
            #region 0. 게임 환경 세팅
            case G_Command.CommandState.isPlayGameReady:
                {
                    this.InitGameStart(this, Define.G4_5Define.questionLimitTime, Define.G4_5Define.gameLimitTime);
                    this.InitScoreData(Define.G4_5Define.questionPoint,
                        Define.G4_5Define.exellentTimeCount,
                        new G_DAO.ScoreDatas.Scores[] { new G_DAO.ScoreDatas.Scores(0, 1, 1.5f),
                            new G_DAO.ScoreDatas.Scores(1, 2, 1),
                            new G_DAO.ScoreDatas.Scores(2, 3, 0.5f),
                            new G_DAO.ScoreDatas.Scores(3, 5, 0.1f)}
                        );
                    // InitGame comes before MakeQuestion so the answer buttons exist when the
                    // first answers are written.
                    InitGame();
                    this.SetIsNeedQuestionCount(false);
                    MakeQuestion();
                    command.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
                }
                break;
            #endregion
            #region 2. 문제 진행 상황
            case G_Command.CommandState.isPlayGameSchedule:
                {
                    // At level scale 2, the clock is given a looping shake rotation while
                    // questions run.
                    if (qPanel.levelScale > 1)
                        iTween2.ShakeRotation(qPanel.clock, iTween2.Hash("amount", new Vector3(0, 0, 5f), "time", 0.1f, "loopType", "loop"));
                }
                break;
            #endregion
            default:
                break;
        }
    }
}
