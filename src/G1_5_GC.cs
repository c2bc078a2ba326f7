/*
 * Runs a whack-a-mole matching round: a target shape is shown, moles rise at random holes carrying
 * shapes, and the player taps the mole whose shape matches the target. When the controller enters
 * the ready state, Update resets the panel, builds the first question and starts MoleActivator,
 * which keeps launching MoveMole coroutines on free holes at a level-dependent interval. The
 * activatedMole and useShape lists are shared between these coroutines, so no hole is raised twice
 * and no shape shows on two raised moles at once. A correct tap counts a success, raises sCount
 * and picks a new target and level, while a wrong tap only records a miss.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class G1_5_GC : InGame<G1_5_GC>
{
    /// <summary>
    /// Holds scene references set in the inspector plus runtime state shared by the coroutines;
    /// moles, molePos, exitPos and btnEvent are all indexed by the same hole number.
    /// </summary>
    [System.Serializable]
    public class QuestionPanel
    {
        public Sprite [] shape; 

        public GameObject[] moles;
        [System.NonSerialized]
        public Vector3[] molePos = new Vector3[9];
        public GameObject[] exitPos;
        public GameObject[] btnEvent;
        /// <summary>
        /// Pool of hit effects used in turn, with hitCount pointing at the next one to show.
        /// </summary>
        public GameObject[] hits;
        public GameObject qImg;

        [System.NonSerialized]
        public List<int> activatedMole = new List<int>();  //활성화된 두더지들
        [System.NonSerialized]
        public List<int> useShape = new List<int>();

        public int curShape = new int(); //현재 참조하는 도형

        /// <summary>
        /// Set to -1 by Init so that the first target pick is never rejected.
        /// </summary>
        private int preShape = -1;

        [System.NonSerialized]
        public int hitCount = new int();

        [System.NonSerialized]
        public int level = new int();

        /// <summary>
        /// Copies the current positions of the first nine moles, so it must run while they are at
        /// rest and needs at least nine entries in moles.
        /// </summary>
        public void SetMolePos()
        {
            for (int i = 0; i < 9; i++)
            {
                molePos[i] = moles[i].transform.position;
            }
        }

        /// <summary>
        /// Repeats the random pick (the i-- undoes the loop step) until it differs from the
        /// previous target, then shows it in qImg; with three shapes and preShape 1, rolls of 1 are
        /// retried until a 0 or 2 comes up.
        /// </summary>
        private void SetQuestion()
        {
            for (int i = 0; i < 1; i++)
            {
                curShape = Random.Range(0, shape.Length);

                if (curShape != preShape)
                {
                    qImg.GetComponent<Image>().sprite = shape[curShape];
                    preShape = curShape;
                }
                else
                {
                    i--;
                }
            }
            
        }

        /// <summary>
        /// Clears the shared lists and the previous target before a round and captures the rest
        /// positions again.
        /// </summary>
        public void Init()
        {
            activatedMole.Clear();
            useShape.Clear();
            preShape = -1;
            SetMolePos();
        }

        public void MakeQuestion()
        {
            SetQuestion();
        }
    }

    //두더지들이 뽑혀졌다가 뿅 들어가는 것, 
    IEnumerator MoleActivator()
    {
        int rndMole = 0;

        while (true)
        {
            // Any hole may be picked; if it is already up, this cycle launches nothing and just
            // waits.
            rndMole = Random.Range(0, qPanel.moles.Length);

            if (!qPanel.activatedMole.Contains(rndMole))
            {
                // The time the mole stays up is drawn between activeTime[level,0] and
                // activeTime[level,1]; the hole is marked active at once so no later cycle reuses
                // it before MoveMole frees it.
                StartCoroutine(MoveMole(rndMole, Random.Range(Define.G1_5Define.activeTime[qPanel.level, 0], Define.G1_5Define.activeTime[qPanel.level, 1])));

                qPanel.activatedMole.Add(rndMole);

            }

            // level is read on every cycle, so a change made by LevelScale takes effect from the
            // next wait.
            yield return new WaitForSeconds(Define.G1_5Define.cycleTime[qPanel.level]);

        }
    }

    IEnumerator MoveMole(int _idx, float _time)
    {

        int rndShape = Random.Range(0, qPanel.shape.Length);

        // Prefers the current target when no raised mole shows it, so the answer keeps appearing;
        // otherwise a random shape is tried, and if it is already in use the loop waits 0.1 s and
        // tries again until one is free.
        for (int i = 0; i < 1; i++)
        {
            if (!qPanel.useShape.Contains(qPanel.curShape))
            {
                rndShape = qPanel.curShape;
            }
            else
            {
                rndShape = Random.Range(0, qPanel.shape.Length);
            }

            if (!qPanel.useShape.Contains(rndShape))
            {
                qPanel.moles[_idx].transform.GetChild(1).gameObject.GetComponent<Image>().sprite = qPanel.shape[rndShape];
                qPanel.useShape.Add(rndShape);
            }

            else
            {
                i--;
                yield return new WaitForSeconds(0.1f);
            }
        }

        // The click button is live only while the mole is up: it rises to its exitPos height,
        // stays for _time seconds, then sinks back to molePos.
        qPanel.btnEvent[_idx].SetActive(true);

        iTween2.MoveTo(qPanel.moles[_idx], iTween2.Hash("y", qPanel.exitPos[_idx].transform.position.y, "time", 0.3f, "easetype", "easeInOutBack"));

        yield return new WaitForSeconds(_time);

        iTween2.MoveTo(qPanel.moles[_idx], iTween2.Hash("y", qPanel.molePos[_idx].y, "time", 0.3f, "easetype", "easeInOutBack"));

        yield return new WaitForSeconds(0.3f);

        // After the 0.3 s down tween, the hole and its shape are released; this happens on
        // schedule even if MoleDown already sent the mole down after a tap.
        qPanel.btnEvent[_idx].SetActive(false);
        qPanel.useShape.Remove(rndShape);
        qPanel.activatedMole.Remove(_idx);
    }

    /// <summary>
    /// Sends a tapped mole down quickly and disables its button so it cannot be hit twice; MoveMole
    /// keeps its own timers and still frees the hole later.
    /// </summary>
    IEnumerator MoleDown(int _idx)
    {
        iTween2.MoveTo(qPanel.moles[_idx], iTween2.Hash("y", qPanel.molePos[_idx].y, "time", 0.1f, "easetype", "easeInOutBack"));
        qPanel.btnEvent[_idx].SetActive(false);

        yield return new WaitForSeconds(0.01f);
    }

    public void OnButtonClicked(int _idx)
    {
        // Compares the sprite on the mole's second child with the target sprite, before OnSuccess
        // replaces the target.
        if (qPanel.moles[_idx].transform.GetChild(1).gameObject.GetComponent<Image>().sprite == qPanel.qImg.GetComponent<Image>().sprite)
        {
            OnSuccess();
        }
        else
        {
            OnFail();
        }

        // Reuses the current pooled effect: hides it, resets its alpha to 1 instantly, moves it to
        // the pointer and shrinks it from a random 1 to 1.4 scale down to zero over 0.15 s.
        qPanel.hits[qPanel.hitCount].SetActive(false);

        iTween2.FadeTo(qPanel.hits[qPanel.hitCount], iTween2.Hash("alpha", 1f, "time", 0f));

        qPanel.hits[qPanel.hitCount].transform.position = Input.mousePosition;
        qPanel.hits[qPanel.hitCount].SetActive(true);

        float scale = Random.Range(1f, 1.4f);

        FFani.Tween(qPanel.hits[qPanel.hitCount].GetComponent<RectTransform>(), "localScale",
                    new Vector3(scale, scale, 0f), new Vector3(0, 0, 0), 0.15f, 0f, null).Start();

        HitCount();

        StartCoroutine(MoleDown(_idx));
    }

    /// <summary>
    /// Steps through the hit pool and wraps; with three hits the order is 0, 1, 2, 0.
    /// </summary>
    void HitCount()
    {
        qPanel.hitCount++;

        if (qPanel.hitCount > qPanel.hits.Length - 1)
        {
            qPanel.hitCount = 0;
        }
    }

    /// <summary>
    /// The level is recomputed from the success count before the new target is drawn.
    /// </summary>
    void MakeQuestion()
    {
        LevelScale(sCount);

        qPanel.MakeQuestion();

        StartCoroutine("PunchScale");
    }

    /// <summary>
    /// Stops a running punch and resets the scale first, so quick correct taps do not stack the
    /// effect.
    /// </summary>
    IEnumerator PunchScale()
    {
        iTween2.StopByName(qPanel.qImg, "punchScale");

        qPanel.qImg.transform.localScale = new Vector3(1f, 1f, 1f);

        yield return new WaitForSeconds(0.01f);

        iTween2.PunchScale(qPanel.qImg, iTween2.Hash("amount", new Vector3(0.3f, 0.3f, 0f), "time", 0.5f, "name", "punchScale"));

    }

    /// <summary>
    /// Sets qPanel.level to 0, 1 or 2 from the current grade's two thresholds; with thresholds 5
    /// and 10, sCount 3 gives 0, 7 gives 1 and 12 gives 2.
    /// </summary>
    int LevelScale(int _sCount)
    {
        if (_sCount < Define.G1_5Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0)
        {
            return qPanel.level = 0;
        }
        else if (_sCount >= Define.G1_5Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale0 && _sCount < Define.G1_5Define.LevelScaleEachRank[Define.GameData.levelGrade].levelScale1)
        {
            return qPanel.level = 1;
        }
        else
        {
            return qPanel.level = 2;
        }
    }

    void OnSuccess()
    {
        AddCorrectQuestion();
        sCount++;
        MakeQuestion();
    }

    void OnFail()
    {
        AddWrongQuestion();
    }

    int sCount = new int();

    void InitGame()
    {
        qPanel.Init();
        sCount = 0;
    }

    void LateUpdate()
    {
        InGameUpdate();
    }

    public QuestionPanel qPanel = new QuestionPanel();


    void Update()
    {
        // The ready branch runs once: it sets timing and scoring, resets the round, starts
        // spawning and moves to the schedule state, which does nothing in this class.
        switch (SingleTon<G_Command>.instance.state)
        {
            case G_Command.CommandState.isPlayGameReady:
                {
                    InitGameStart(this, Define.G1_5Define.questionLimitTime, Define.G1_5Define.gameLimitTime);
                    InitScoreData(Define.G1_5Define.questionPoint,
                                  Define.G1_5Define.exellentTimeCount,
                                  new G_DAO.ScoreDatas.Scores(0f, 0.5f, 0.3f),
                                  new G_DAO.ScoreDatas.Scores(0.5f, 1f, 0.1f),
                                  new G_DAO.ScoreDatas.Scores(1f, 5f, 0.0f));

                    InitGame();

                    SetIsNeedQuestionCount(false);

                    MakeQuestion();

                    StartCoroutine("MoleActivator");

                    SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
                }
                break;

            case G_Command.CommandState.isPlayGameSchedule:
                {

                }
                break;
        }
    }

}
