/*
 * Runs a tap-in-order round: numbered buttons 1 to N appear on random slots, and the player must
 * tap them upward from 1 or downward from N, as the button sprite shows. Update sets timing and
 * scoring once in the ready state and builds the first question, then builds a new one whenever
 * the question time runs out. MakeQuestion hides every button, asks Datas how many to show, and
 * passes that to SettingButtons, which picks the direction and places the numbers. Each tap goes
 * through OnButtonEvent, which checks the number against Datas.currentCount; a correct tap before
 * the last fades its button out, and the last one scores and starts a new question.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class G2_1_GC : InGame<G2_1_GC>
{

    /// <summary>
    /// Wraps one slot: a GameObject with an Image and a first child holding the number Text; most
    /// methods return early when button is null.
    /// </summary>
    [System.Serializable]
    public class Buttons
    {
        public enum Type
        {
            isNone = 1,
            isForward,
            isReverse,
        };

        public GameObject button;

        public Sprite forwardSprite;
        public Sprite reverseSprite;

        /// <summary>
        /// Stops any tween on the button and its label, restores full alpha on both and hides the
        /// button; the label is given the image's color with alpha 1.
        /// </summary>
        public void InitButtons()
        {
            if (button == null) { return; }

            if (button.GetComponent<iTween2>()) { iTween2.Stop(button); }
            if (button.transform.GetChild(0).GetComponent<iTween2>()) { iTween2.Stop(button.transform.GetChild(0).gameObject); }

            Color color = button.GetComponent<Image>().color;
            color.a = 1;

            button.GetComponent<Image>().color = color;
            button.transform.GetChild(0).GetComponent<Text>().color = color;

            button.SetActive(false);
        }

        /// <summary>
        /// Shows the slot with the sprite for the direction, undoes the scale and alpha left by an
        /// earlier fade-out, and writes _count as the label.
        /// </summary>
        public void SetButtons(int _count, Type _type)
        {
            if (button == null) { return; }
            button.SetActive(true);

            SetSprite(_type);

            Color color = button.GetComponent<Image>().color;
            color.a = 1;

            button.transform.localScale = new Vector3(1, 1, 0);
            button.transform.GetChild(0).localScale = new Vector3(1, 1, 0);


            button.GetComponent<Image>().color = color;
            button.transform.GetChild(0).GetComponent<Text>().color = color;

            button.transform.GetChild(0).GetComponent<Text>().text = _count.ToString(); 


        }

        /// <summary>
        /// isNone and any other value fall back to the forward sprite.
        /// </summary>
        public void SetSprite(Type _type)
        {
            Sprite sprite;

            if (_type == Type.isForward)
            {
                sprite = forwardSprite;
            }
            else if (_type == Type.isReverse)
            {
                sprite = reverseSprite;
            }
            else
            {
                sprite = forwardSprite;
            }

            button.GetComponent<Image>().sprite = sprite;
        }

        /// <summary>
        /// Reads the number back from the label text, or returns 0 when the slot has no button.
        /// </summary>
        public int GetButtonNumber()
        {
            if (button == null) return 0;
            return int.Parse(button.transform.GetChild(0).GetComponent<Text>().text);
        }

        /// <summary>
        /// A button that already has an iTween2 component is skipped, so a running fade is not
        /// restarted; otherwise the button and label grow to 1.3 over 0.7 s while fading out in 0.3
        /// s, then CompleteButtonAction is called on _target with each object.
        /// </summary>
        public void RunClickAction(GameObject _target)
        {
            if (button == null) return;

            if (button.GetComponent<iTween2>()) return;

            iTween2.ScaleTo(button, iTween2.Hash("scale", new Vector3(1.3f, 1.3f, 0), "time", 0.7f, "oncomplete", "CompleteButtonAction", "oncompletetarget", _target, "oncompleteparams", button)); 
            iTween2.FadeTo(button, iTween2.Hash("alpha", 0, "time", 0.3f));

            iTween2.ScaleTo(button.transform.GetChild(0).gameObject, iTween2.Hash("scale", new Vector3(1.3f, 1.3f, 0), "time", 0.7f, "oncomplete", "CompleteButtonAction", "oncompletetarget", _target, "oncompleteparams", button.transform.GetChild(0).gameObject));
            iTween2.FadeTo(button.transform.GetChild(0).gameObject, iTween2.Hash("alpha", 0, "time", 0.3f));
        }

        public void RunStartAction()
        {
            iTween2.PunchScale(button, iTween2.Hash("amount", new Vector3(0.2f, 0.2f, 0), "time", 0.5f));
            iTween2.PunchScale(button.transform.GetChild(0).gameObject, iTween2.Hash("amount", new Vector3(0.2f, 0.2f, 0), "time", 0.5f));
        }
    } 

    /// <summary>
    /// Holds the current question's direction and next expected number, plus the schedule by which
    /// the number of buttons grows.
    /// </summary>
    public class Datas
    {
        public enum Type
        {
            isNone = 1,
            isForward,
            isReverse,
        }

        public int currentCount = new int();
        public int maxButtonNumber = new int();
        public Type gameType = Type.isNone;

        /// <summary>
        /// Read from the level grade when Datas is constructed; it sets how many questions keep the
        /// starting three buttons.
        /// </summary>
        public int patternConsumeCount = Define.G2_1Define.levels[Define.GameData.levelGrade];
        public int nowButtonCount = 3;

        /// <summary>
        /// Picks the direction at random; forward starts by expecting 1, reverse by expecting _max.
        /// </summary>
        public void SetType(int _max)
        {
            maxButtonNumber = _max;

            int rnd = UnityEngine.Random.Range(0, 2);

            gameType = (rnd == 0 ? Type.isForward : Type.isReverse);

            currentCount = (rnd == 0 ? 1 : maxButtonNumber);
        }

        /// <summary>
        /// The expected number advances only on a match, so after a wrong tap the same number is
        /// still expected.
        /// </summary>
        public bool CheckCurrentCount(int _number)
        {

            bool _isRight = false;

            if (currentCount == _number)
            {
                _isRight = true;
                UpdateNumber();
            }
            return _isRight;
        }

        /// <summary>
        /// True once the expected number has moved past the last button: with 4 buttons, forward
        /// ends when currentCount reaches 5 and reverse when it reaches 0.
        /// </summary>
        public bool CheckLastButton()
        {
            switch (gameType)
            {
                case Type.isForward:
                    {
                        if (currentCount > maxButtonNumber)
                        {
                            return true;
                        }
                    }
                    break;
                case Type.isReverse:
                    {
                        if (currentCount == 0)
                        {
                            return true;
                        }
                    }
                    break;
            }
            return false;
        }

        public void UpdateNumber()
        {
            switch(gameType)
            {
                case Type.isForward:
                    {
                        currentCount++;
                    }
                    break;
                case Type.isReverse:
                    {
                        currentCount--;
                    }
                    break;
            }
        }

        /// <summary>
        /// Counts down questions at the current size; at 0 the count is refilled from difficult and
        /// one button is added, capped at allButtonCount. With levels 2 and difficult 3, successive
        /// calls return 3, 3, 4, 4, 4, then 5.
        /// </summary>
        public int SetButtonCount()
        {
            if (patternConsumeCount == 0 )
            {
                patternConsumeCount = Define.G2_1Define.difficult;
                nowButtonCount++;

                if (nowButtonCount > Define.G2_1Define.allButtonCount)
                {
                    nowButtonCount = Define.G2_1Define.allButtonCount;
                }
            }
            patternConsumeCount--;
            return nowButtonCount;
        }
    }

    /// <summary>
    /// Slots are indexed from 0, while OnButtonEvent receives them numbered from 1.
    /// </summary>
    public Buttons[] buttons = new Buttons[9];

    public Datas datas = new Datas();

    void Start()
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].InitButtons();
        }
    }

    void LateUpdate()
    {
        InGameUpdate();      
    }

    void Update()
    {
        switch (SingleTon<G_Command>.instance.state)
        {
            case G_Command.CommandState.isPlayGameReady:
                {
                    InitGameStart(this, Define.G2_1Define.questionLimitTime, Define.G2_1Define.gameLimitTime);
                    InitScoreData( Define.G2_1Define.questionPoint, 
                                   Define.G2_1Define.exellentTimeCount,
                                   new G_DAO.ScoreDatas.Scores(0f, 1f, 1.0f),
                                   new G_DAO.ScoreDatas.Scores(1f, 2f, 0.8f),
                                   new G_DAO.ScoreDatas.Scores(2f, 3f, 0.6f));

                    MakeQuestion();

                    SingleTon<G_Command>.instance.SetChangeStatus(G_Command.CommandState.isPlayGameSchedule);
                }
                break;

            case G_Command.CommandState.isPlayGameSchedule:
                {
                    // When the question's time reaches its limit, a new question replaces it; this
                    // branch records no score for it.
                    if (SingleTon<G_SubCommand>.instance.timeDatas.GetCurrentQuestionTime() >= SingleTon<G_SubCommand>.instance.timeDatas.questionLimitTime)
                    {
                        MakeQuestion();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Every slot is reset first, so buttons and running tweens left from the previous question are
    /// cleared before new numbers are placed.
    /// </summary>
    public void MakeQuestion()
    {
        for( int idx = 0 ; idx < buttons.Length; idx++)
        {
            buttons[idx].InitButtons();
        }

        SettingButtons(datas.SetButtonCount());
    }

    /// <summary>
    /// Places numbers 1 to _count on distinct random slots by drawing from a shrinking list of free
    /// indices, so _count must not exceed buttons.Length; Datas.Type is mapped to the matching
    /// Buttons.Type for the sprite.
    /// </summary>
    public void SettingButtons(int _count)
    {
        datas.SetType(_count);

        List<int> _freeSlots = new List<int>();

        for (int i = 0; i < buttons.Length; i++)
        {
            _freeSlots.Add(i);
        }

        for (int i = 0; i < _count; i++)
        {
            int _pick = UnityEngine.Random.Range(0, _freeSlots.Count);
            buttons[_freeSlots[_pick]].SetButtons(i + 1, datas.gameType == Datas.Type.isForward ? Buttons.Type.isForward : Buttons.Type.isReverse);
            buttons[_freeSlots[_pick]].RunStartAction();
            _freeSlots.Remove(_freeSlots[_pick]);
        }
    }

    /// <summary>
    /// Completion callback for both the button and its label: each gets its scale reset, but only
    /// the object with an Image, the button itself, is deactivated, which also hides its label.
    /// </summary>
    public void CompleteButtonAction(UnityEngine.Object _button)
    {
       GameObject obj = (GameObject)_button;

        obj.transform.localScale = new Vector3(1, 1, 0);

        if( obj.GetComponent<Image>() )
        {
            obj.SetActive(false);
        }
    }

    public void OnButtonEvent(int _type)
    {

        // _type is the 1-based slot number; taps are ignored while the button has an iTween2
        // component or is hidden.
        if (buttons[_type - 1].button.GetComponent<iTween2>() || buttons[_type - 1].button.activeSelf == false) return;

        if (datas.CheckCurrentCount(buttons[_type - 1].GetButtonNumber()))
        {
            // The last correct tap scores and rebuilds at once without a fade-out, while earlier
            // correct taps only fade their button.
            if (datas.CheckLastButton())
            {
                OnSuccess(_type);
            }
            else
            {
                buttons[_type - 1].RunClickAction(this.gameObject);
            }   
        }
        else
        {
            // A wrong number records a miss but keeps the same question and expected number.
            OnFail(_type);
        }
    }

    private void OnSuccess(int _type)
    {
        AddCorrectQuestion();

        MakeQuestion();
    }

    private void OnFail(int _type)
    {
        AddWrongQuestion();
    }
    
}
