/*
 * A one-shot tutorial driven by Messenger events. On its first GameStart it can move mask-hole
 * sprites onto gem positions, limits the board to one permitted swap, and locks the interface
 * through TutorLoader. When the game later enters InDestroyAnimation, it unlocks and disables its
 * own GameObject. Awake subscribes and OnDestroy unsubscribes the same two handlers.
 */
using System;
using Assets.Scripts.Match3;
using System.Collections.Generic;
using UnityEngine;


public class Tutor1 : MonoBehaviour
{
    public List<HolsCoords> GemHolsCoords;

    public MatchPoint SwapMove;

    public bool UseAutoPositionForMasks;

    /// <summary>
    /// Ignores repeated GameStart events and any state changes that arrive before the tutorial has
    /// started.
    /// </summary>
    bool _isStarted;

    void Awake()
    {
        Messenger.AddListener(GameEvents.GameStart.ToString(), ActivateTutor);
        Messenger.AddListener<GameState>(GameEvents.ChangeGameState.ToString(), ChangeGameStateLogic);
    }

    void OnDestroy()
    {
        Messenger.RemoveListener(GameEvents.GameStart.ToString(), ActivateTutor);
        Messenger.RemoveListener<GameState>(GameEvents.ChangeGameState.ToString(), ChangeGameStateLogic);
    }

    void ActivateTutor()
    {
        if (_isStarted)
        {
            return;
        }

        _isStarted = true;

        //сначала меняем позицию маск если юзаем автопозиционнирование(наследовано от старой версии туториала)
        if (UseAutoPositionForMasks)
        {
            for (int i = 0; i < GemHolsCoords.Count; i++)
            {
                var spMask = GemHolsCoords[i].GemHollSprite;

                // The Vector2 coordinates are cast to int, which truncates: (2.7, 3) targets the
                // gem at column 2, row 3.
                spMask.transform.position = BoardVisualController.Instance.GetgemPos((int)GemHolsCoords[i].IntGemCoords.x, (int)GemHolsCoords[i].IntGemCoords.y);
            }
        }

        //назначаем разрешенный ход
        GameLoader.Instance.CurGC.PermittedMove(SwapMove);

        //активируем панель, которая не дает взаимодействовать с нгуи сцены
        TutorLoader.Instance.ActivateTutorLock();
    }

    void ChangeGameStateLogic(GameState gameState)
    {
        if (!_isStarted)
        {
            return;
        }
        // The first destroy animation after the start ends the tutorial. Unlocking comes before
        // disabling the object.
        if (gameState == GameState.InDestroyAnimation)
        {
            DeActivateTutor();
            gameObject.SetActive(false);
        }
    }

    void DeActivateTutor()
    {
        TutorLoader.Instance.DeActivateTutorLock();
    }


    /// <summary>
    /// Pairs a mask-hole sprite with the board coordinates it is moved to when auto-positioning is
    /// on.
    /// </summary>
    [Serializable]
    public class HolsCoords
    {
        public UISprite GemHollSprite;
        public Vector2 IntGemCoords;
    }
}
