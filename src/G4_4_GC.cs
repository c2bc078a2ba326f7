/*
 * Runs a colour-sum round. Random numbers are scattered over a panel, and groups of them are
 * tinted in up to four colours. An image names one colour, and the player picks the sum of that
 * colour's numbers from three or four buttons. Update moves from the ready state, which sets up
 * timing and scoring and builds the first question, to the schedule state, which rebuilds the
 * question whenever the per-question time runs out. Each question clears the old numbers,
 * recomputes difficulty from the base tier and the correct-answer count, then generates the
 * numbers and buttons and places the numbers. A button press is checked against the stored answer,
 * and either outcome builds the next question at once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class G4_4_GC : InGame<G4_4_GC>
{
    [System.Serializable]
    public class QuestionPanel
    {
        /// <summary>
        /// Holds a value and its colour while a question is generated. Built through the GameObject
        /// constructor, it holds only a placed panel that serves as an overlap reference in
        /// SetNumbers.
        /// </summary>
        public class Number
        {
            public GameObject numberPanel;
            public int number;
            public Color numberColor;

            public Number() { }
            public Number(GameObject _panel)
            {
                this.numberPanel = _panel;
            }
            public void SetNumber(int _number, Color _numColor)
            {
                this.number = _number;
                this.numberColor = _numColor;
            }
        }
        /// <summary>
        /// Per-question limits derived from the base tier and the number of correct answers so far;
        /// they are recomputed before every question.
        /// </summary>
        public class Difficultly
        {
            public int colorRange;
            public int colorNumberRange;
            public int numberRange;
            public int minNumRange;
            public int maxNumRange;
            public int row;
            public int questionRange;

            public Difficultly() { }
            /// <summary>
            /// Example with _dif 2 and _correct 7: colorRange is 2 + 1 = 3 and colorNumberRange is
            /// 2. numberRange is 1 + 8 = 9, already above 3 * 2. maxNumRange is 10 + 10 + 1 = 21
            /// and row is 0, which gives three answer buttons.
            /// </summary>
            public void SetDifficultly(int _dif, int _correct)
            {
                // Counts the colours in play besides the default one; tier 3 and above drop one
                // before the bonus. The cap of 4 keeps 4 - colorRange from going negative in
                // MakeNumberList's removal loop.
                this.colorRange = (_dif < 3 ? _dif : _dif - 1) + (_correct / 6);
                this.colorRange = this.colorRange > 4 ? 4 : this.colorRange;
                // Upper bound on how many numbers share one colour. Random.Range(2, 1 +
                // colorNumberRange) in MakeNumberList turns 2 into exactly two numbers and 3 into
                // two or three.
                this.colorNumberRange = _dif < 3 ? 2 : 3;
                // The base count is 6 for tier 1, 8 for tier 2 or 3, and 10 for tier 4 and above,
                // plus one per six correct answers. It is capped at 14 so the scatter loop can
                // still find non-overlapping spots, and kept at least colorRange * colorNumberRange
                // (at most 12) so every recoloured number exists.
                this.numberRange = (_correct / 6) + (_dif == 1 ? 6 : _dif == 2 ? 8 : _dif >= 4 ? 10 : 8);
                this.numberRange = this.numberRange > 14 ? 14 : this.numberRange;
                this.numberRange = this.numberRange < this.colorRange * this.colorNumberRange ? this.colorRange * this.colorNumberRange : this.numberRange;
                this.minNumRange = 1;
                // Used as the exclusive upper bound of Random.Range, so values run from 1 to
                // maxNumRange - 1.
                this.maxNumRange = 10 + (_dif * 5) + (_correct / 6);
                // Selects the row panel: 0 shows three buttons and 1 shows four. It becomes 1 from
                // tier 3 or after ten correct answers.
                this.row = (_dif > 2 ? 1 : 0) + (_correct / 10);
                this.row = this.row > 1 ? 1 : this.row;
                this.questionRange = 10;
            }
        }
        public class CanvasSize
        {
            public float randomPanelWidth;
            public float randomPanelHeight;
            public float randomNumberWidth;
            public float randomNumberHeight;

            public CanvasSize() { }
            /// <summary>
            /// Multiplies the RectTransform sizes by the canvas scale factor so they match the
            /// units of transform.position, which SetNumbers compares them against.
            /// </summary>
            public void SetSize(GameObject _randPanel, GameObject _randNumber, float _scale)
            {
                this.randomPanelWidth = _randPanel.GetComponent<RectTransform>().rect.width;
                this.randomPanelHeight = _randPanel.GetComponent<RectTransform>().rect.height;
                this.randomNumberWidth = _randNumber.GetComponent<RectTransform>().rect.width;
                this.randomNumberHeight = _randNumber.GetComponent<RectTransform>().rect.height;
                this.randomPanelWidth *= _scale;
                this.randomPanelHeight *= _scale;
                this.randomNumberWidth *= _scale;
                this.randomNumberHeight *= _scale;
            }
            /// <summary>
            /// Offsets _pos by a random whole-unit amount within the panel's size minus one
            /// number's size, using 48% of that slack on x and 50% on y. With an 800-wide panel, a
            /// 100-wide number and scale 1, x moves by at most 336.
            /// </summary>
            public Vector3 RandomPosInCavas(Vector3 _pos)
            {
                float wRange = (this.randomPanelWidth - this.randomNumberWidth) * 0.48f;
                float hRange = (this.randomPanelHeight - this.randomNumberHeight) * 0.50f;
                float randX = Mathf.Round(Random.Range(-wRange, +wRange));
                float randY = Mathf.Round(Random.Range(-hRange, +hRange));
                return new Vector3(_pos.x + randX, _pos.y + randY, _pos.z);
            }
        }
        public GameObject randomPanel;
        public GameObject randomNumber;
        [System.NonSerialized]
        public int correctAnswer;
        [System.NonSerialized]
        public int answer;
        public GameObject[] rowPanel = new GameObject[2];
        public Sprite[] imageList = new Sprite[4];
        public Color[] numberColor = new Color[5];
        [System.NonSerialized]
        public int difficult = Define.G4_4Define.difficult;
        public List<Number> number = new List<Number>();
        public Difficultly difficultly = new Difficultly();
        public CanvasSize canvasSize = new CanvasSize();
        /// <summary>
        /// The order matters here. Old numbers must be removed before new ones are created under
        /// the same panel, and the difficulty must be set before MakeNumberList reads its ranges.
        /// </summary>
        public void MakeQuestion()
        {
            this.RemoveNumber();
            this.difficultly.SetDifficultly(this.difficult, this.correctAnswer);
            this.MakeNumberList(this.number);
            this.SetNumbers(this.number);
        }
        public void MakeNumberList(List<Number> _number)
        {
            // Every number starts in numberColor[0], the default colour; only the ones picked
            // below are recoloured.
            _number.Clear();
            for (int i = 0; i < difficultly.numberRange; i++)
            {
                Number tmp = new Number();
                tmp.number = Random.Range(difficultly.minNumRange, difficultly.maxNumRange);
                tmp.numberColor = this.numberColor[0];
                _number.Add(tmp);
            }
            // Removes 4 - colorRange random entries but never index 0, so the default colour stays
            // in the list. With five configured colours, colorRange colours remain to hand out.
            List<Color> colorCheck = new List<Color>();
            colorCheck.AddRange(this.numberColor);
            for (int i = 0; i < 4 - difficultly.colorRange; i++)
            {
                colorCheck.RemoveAt(Random.Range(1, colorCheck.Count));
            }
            // The asked-for colour is drawn from index 1 upward, so it is never the default
            // colour.
            Color randomColor = colorCheck[Random.Range(1, colorCheck.Count)];
            int randomColorNum = 0;
            // Maps the chosen colour back to its index in numberColor; SetButtons uses that index
            // minus one to pick the matching image.
            for (int i = 0; i < this.numberColor.Length; i++)
            {
                if (this.numberColor[i] == randomColor)
                {
                    randomColorNum = i;
                }
            }
            int answer = 0;
            int idx = 0;
            // Gives each non-default colour a run of consecutive numbers starting at idx. The sum
            // of the run in the asked-for colour becomes the answer. Example: runs of 2 and 3
            // colour indices 0-1 and 2-4, and if the second colour is asked, the answer is those
            // three values added.
            for (int i = 1; i < colorCheck.Count; i++)
            {
                int numRange = Random.Range(2, 1 + difficultly.colorNumberRange);
                for (int j = idx; j < idx + numRange; j++)
                {
                    _number[j].numberColor = colorCheck[i];
                    if (colorCheck[i] == randomColor)
                    {
                        answer += _number[j].number;
                    }
                }
                idx += numRange;
            }
            // The answer is the sum of at least two values of 1 or more, so it is never 0, and
            // SetButtons relies on that.
            this.SetButtons(randomColorNum, answer, difficultly.row);
        }
        public void SetButtons(int _randomColor, int _answer, int _row)
        {
            #region questionPanelimage
            // imageList holds one sprite per non-default colour, offset by one because
            // numberColor[0] is the default colour.
            GameObject.Find("QuestionPanel").GetComponent<Image>().sprite = this.imageList[_randomColor - 1];
            iTween2.PunchScale(GameObject.Find("QuestionPanel"),
                iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0),
                "time", 0.4f));
            #endregion
            // Shows only the row panel for this difficulty and hides the other, so just one set of
            // buttons is visible.
            GameObject row = this.rowPanel[difficultly.row];
            row.SetActive(true);
            this.rowPanel[1 - difficultly.row].SetActive(false);
            this.answer = _answer;
            int[] button = new int[4];
            // Puts the answer in one of the first three slots, or the first four when row is 1.
            // The remaining zero slots then get wrong values, including the fourth slot even when
            // it is not displayed.
            button[Random.Range(0, difficultly.row + 3)] = _answer;
            for (int i = 0; i < 4; i++)
            {
                if (button[i] == 0)
                {
                    button[i] = this.returnWrong(difficultly.questionRange, _answer);
                }
            }
            row.transform.FindChild("FirstButton").GetComponentInChildren<Text>().text = button[0].ToString();
            row.transform.FindChild("SecondButton").GetComponentInChildren<Text>().text = button[1].ToString();
            row.transform.FindChild("ThirdButton").GetComponentInChildren<Text>().text = button[2].ToString();
            if (difficultly.row == 1)
            {
                row.transform.FindChild("FourthButton").GetComponentInChildren<Text>().text = button[3].ToString();
            }
        }
        /// <summary>
        /// Draws a positive wrong answer within _range of _answer. Random.Range on ints excludes
        /// its upper bound, hence the +1. Values equal to the answer or below 1 are redrawn, and
        /// since every value above the answer is valid, the loop always ends.
        /// </summary>
        public int returnWrong(int _range, int _answer)
        {
            int wrong = 0;
            bool err = false;
            do
            {
                err = false;
                wrong = Random.Range(_answer - _range, _answer + _range+1);
                if (wrong == _answer || wrong < 1)
                {
                    err = true;
                }
            } while (err);
            return wrong;
        }
        /// <summary>
        /// Instantiates each number and retries its random position until, for every number already
        /// placed, it is at least 90% of a number's width apart horizontally or 90% of its height
        /// apart vertically.
        /// </summary>
        public void SetNumbers(List<Number> _number)
        {
            List<Number> outputList = new List<Number>();
            foreach (var item in _number)
            {
                var obj = this.CreateNumber(this.randomPanel, this.randomNumber, item);
                
                Vector3 pos;
                bool err = false;
                do
                {
                    err = false;
                    // The base is the new instance's position right after parenting with its local
                    // layout kept, so all numbers scatter around the same point.
                    pos = this.canvasSize.RandomPosInCavas(obj.transform.position);
                    // The first number has nothing to collide with and is accepted at once.
                    if (outputList.Count == 0)
                        break;
                    foreach (Number placed in outputList)
                    {
                        float wRange = Mathf.Abs(placed.numberPanel.transform.position.x - pos.x);
                        float hRange = Mathf.Abs(placed.numberPanel.transform.position.y - pos.y);
                        if (wRange < canvasSize.randomNumberWidth * 0.9f &&
                            hRange < canvasSize.randomNumberHeight * 0.9f)
                        {
                            err = true;
                            break;
                        }
                    }
                } while (err);
                obj.transform.position = pos;
                // Later overlap checks need only the panel, so a panel-only Number is stored.
                outputList.Add(new Number(obj));
            }
        }
        public GameObject CreateNumber(GameObject _parent, GameObject _panel, Number _info)
        {
            GameObject obj = GameObject.Instantiate(_panel);
            obj.name = "QuestionNumber";
            obj.transform.SetParent(_parent.transform, false);
            obj.GetComponent<Text>().color = _info.numberColor;
            obj.GetComponent<Text>().text = _info.number.ToString();
            return obj;
        }
        public void RemoveNumber()
        {
            // GetComponentsInChildren also returns the panel itself and the number template, so
            // those two names are skipped. Every other child, from the previous question, is
            // destroyed.
            RectTransform[] parentsObj = randomPanel.transform.GetComponentsInChildren<RectTransform>();
            foreach (RectTransform rect in parentsObj)
            {
                if (rect.name.Equals("RandomPanel") || rect.name.Equals("RandomNumber"))
                    continue;
                Destroy(rect.gameObject);
            }
            // Both rows are hidden here; SetButtons reactivates the one in use.
            this.rowPanel[0].SetActive(false);
            this.rowPanel[1].SetActive(false);
        }
        public bool CheckResult(int _type)
        {
            // _type is the button's child index in the active row, so the button children must be
            // ordered to match the indices sent by the button events. The label is parsed back and
            // compared with the stored answer.
            GameObject obj = this.rowPanel[difficultly.row].transform.GetChild(_type).gameObject;
            int num = int.Parse(obj.GetComponentInChildren<Text>().text);
            return num == this.answer ? true : false;
        }
    }
    public QuestionPanel questionsPanel = new QuestionPanel();
    /// <summary>
    /// Returns the scale factor of the enclosing Canvas, which Start passes to SetSize to convert
    /// layout sizes for placement.
    /// </summary>
    public float ReturnCanvas()
    {
        return this.gameObject.GetComponentInParent<Canvas>().scaleFactor;
    }
    void Start() 
    {
        this.questionsPanel.canvasSize.SetSize(questionsPanel.randomPanel, questionsPanel.randomNumber,this.ReturnCanvas());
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
            // The ready state sets up timers and scoring, builds the first question, and then
            // moves to the schedule state.
            case G_Command.CommandState.isPlayGameReady:
                {
                    this.InitGameStart(this, Define.G4_4Define.questionLimitTime, Define.G4_4Define.gameLimitTime);
                    this.InitScoreData(Define.G4_4Define.questionPoint,
                        Define.G4_4Define.exellentTimeCount,
                        new G_DAO.ScoreDatas.Scores[] { new G_DAO.ScoreDatas.Scores(0, 1, 5),
                            new G_DAO.ScoreDatas.Scores(1, 2, 3),
                            new G_DAO.ScoreDatas.Scores(2, 3, 1)}
                        );
                    this.MakeQuestion();
                    command.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
                }
                break;
#endregion
#region 2. 문제 진행 상황
            case G_Command.CommandState.isPlayGameSchedule:
                {
                    // A timed-out question is replaced without calling AddCorrectQuestion or
                    // AddWrongQuestion, and correctAnswer is left unchanged.
                    if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
                    {
                        this.MakeQuestion();
                    }
                }
                break;
#endregion
            default:
        break;
        }
    }
    public void OnButtonEvent(int _type)
    {
        if (this.questionsPanel.CheckResult(_type))//s
        {
            this.OnSuccess();
        }
        else//f
        {
            this.OnFail(_type);
        }
    }
    void OnSuccess()
    {
        this.AddCorrectQuestion();
        // Incremented before the next question is built, so its difficulty already reflects this
        // success.
        this.questionsPanel.correctAnswer++;
        this.MakeQuestion();
    }
    void OnFail(int _type)
    {
        this.AddWrongQuestion();
        this.MakeQuestion();
    }
    void MakeQuestion()
    {
        this.questionsPanel.MakeQuestion();
    }
}
