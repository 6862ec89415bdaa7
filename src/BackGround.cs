/*
 * Scrolls a row of background sprites left and wraps each one from endX back to startX, then shows
 * the level's end image once the UI raises its end-of-game event. Start places the loopers
 * loopersDistance apart with the current level's loop sprite and starts LoopBG. LoopBG then drives
 * Looping about once per frame. After EndGame sets isLastFight, the next looper to wrap gets the
 * end sprite and later wraps get no sprite. When the end looper reaches local x 0, scrolling stops
 * and the game manager's EndGame is called. Start relies on the M_Game and UI_Gameplay instances
 * being present.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BGLVL_Images
{
    public Sprite BGLoop;
    public Sprite BGEnd;
}

public class BackGround : MonoBehaviour
{
    //Parameter
    private M_Game gameManager;
    /// <summary>
    /// Indexed by the game manager's currentLevel, so there must be an entry for every level that
    /// can be started.
    /// </summary>
    public BGLVL_Images[] levelImages;
    public GameObject[] loopersBG;

    /// <summary>
    /// Gap between neighbouring loopers at Start. For example, 3 loopers with a distance of 10 are
    /// placed at local x 0, 10 and 20.
    /// </summary>
    public float loopersDistance;
    public float endX;
    public float startX;
    int loopersLength;
    int idx;

    /// <summary>
    /// Index of the looper that carries the end sprite; it is watched to detect the end of the
    /// game.
    /// </summary>
    int lastIdx;
    public bool isLastFight;
    public bool isStop;
    /// <summary>
    /// Starts true and flips to false once the end sprite has been placed, so only one looper ever
    /// receives it.
    /// </summary>
    private bool isTriggered = true;

    private UI_Gameplay uiGameplay;

    //Start Called..
    private void Start()
    {
        if (M_Game.Instance != null)
        {
            gameManager = M_Game.Instance;
        }

        if (UI_Gameplay.Instance != null)
        {
            uiGameplay = UI_Gameplay.Instance;
        }

        uiGameplay.End_Game += EndGame;

        idx = gameManager.currentLevel;

        //Set-Up BGLoop
        float newLoopersDistance = 0;
        Vector2 pos = Vector2.zero;
        loopersLength = loopersBG.Length;
        if (loopersLength != 0)
        {
            for (int i = 0; i < loopersLength; i++)
            {
                SpriteRenderer sp = loopersBG[i].GetComponent<SpriteRenderer>();
                sp.sprite = levelImages[idx].BGLoop;
                loopersBG[i].transform.localPosition = pos;
                newLoopersDistance += loopersDistance;
                pos.x = newLoopersDistance;
            }
        }

        StartCoroutine(LoopBG());
    }

    IEnumerator LoopBG()
    {
        while (enabled)
        {
            // A zero wait only yields, so Looping runs about once per frame, and Time.deltaTime
            // keeps the speed at 0.3 units per second.
            yield return new WaitForSeconds(0);
            Looping();
        }
    }

    private void Looping()
    {
        if (loopersLength != 0 && !isStop)
        {
            for (int i = 0; i < loopersLength; i++)
            {
                loopersBG[i].transform.Translate(Vector2.left * 0.3f * Time.deltaTime);
                // The check runs after the move, so any looper at or past endX jumps to startX and
                // keeps its y.
                if (loopersBG[i].transform.localPosition.x <= endX)
                {
                    Vector2 pos2 = loopersBG[i].transform.localPosition;
                    pos2.x = startX;
                    loopersBG[i].transform.localPosition = pos2;

                    if (isLastFight && isTriggered)
                    {
                        lastIdx = i;
                        SpriteRenderer sp = loopersBG[i].GetComponent<SpriteRenderer>();
                        sp.sprite = levelImages[idx].BGEnd;
                        isTriggered = !isTriggered;
                    }
                    else if (isLastFight && !isTriggered)
                    {
                        SpriteRenderer sp = loopersBG[i].GetComponent<SpriteRenderer>();
                        // Loopers that wrap after the end image stay blank, so only the end image
                        // remains in view.
                        sp.sprite = null;
                    }
                }

                // The game ends when the end image has scrolled to local x 0 or less; isStop and
                // the stopped coroutine make EndGame run only once.
                if (!isTriggered && !isStop && loopersBG[lastIdx] != null)
                {
                    if (loopersBG[lastIdx].transform.localPosition.x <= 0)
                    {
                        isStop = !isStop;
                        StopAllCoroutines();
                        gameManager.EndGame();
                        Debug.Log("Ennddddd!");
                    }
                }
            }
        }
    }

    /// <summary>
    /// This only sets the flag; the end image appears the next time a looper wraps.
    /// </summary>
    private void EndGame()
    {
        isLastFight = true;
    }
}
