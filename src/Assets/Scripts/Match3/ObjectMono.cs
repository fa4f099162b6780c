using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Match3
{
    /// <summary>
    /// A board view (gem or tile) that plays queued Ec actions. The queue is a list of steps; the
    /// actions of one step play together, and the next step starts when every action of the
    /// current one has called CompliteEcAction. A gem's queue is played by the board's animation
    /// run and reports BoardVisualController.EndAnimationCallBack once when it is empty; a tile's
    /// queue is started by a gem's EcTileAnimationRun.
    /// </summary>
    public abstract class ObjectMono : MonoBehaviour
    {
        public enum act
        {
            EcActionTweenMover = 0,
            EcActionParticleLine = 1,
            EcActionParticleBase = 2,
            EcPause = 3,
            EcScore = 4,
            EcRecipetFly = 5,
            EcMasterAudioSound = 6,
            EcSpriteFill = 7,
            EcSpriteRenamer = 8,
            EcActionTweenMoverTile = 9,
            EcSpriteRenamerTile = 10,
            EcTileAnimationRun = 11,
            EcSpriteAnimation = 12,
            EcCartFly = 13,
            EcWinFly = 14,
            EcPumkinFly = 15,
            EcMulticolorAnim = 16,
            EcTimerBombTurns = 17,
            EcMulticolor = 18
        }

        /// <summary>The action code of each Ec action type.</summary>
        protected static readonly Dictionary<Type, int> TypeEcDict = new Dictionary<Type, int>
        {
            { typeof(EcActionTweenMover), (int)act.EcActionTweenMover },
            { typeof(EcActionParticleLine), (int)act.EcActionParticleLine },
            { typeof(EcActionParticleBase), (int)act.EcActionParticleBase },
            { typeof(EcPause), (int)act.EcPause },
            { typeof(EcScore), (int)act.EcScore },
            { typeof(EcRecipetFly), (int)act.EcRecipetFly },
            { typeof(EcMasterAudioSound), (int)act.EcMasterAudioSound },
            { typeof(EcSpriteFill), (int)act.EcSpriteFill },
            { typeof(EcSpriteRenamer), (int)act.EcSpriteRenamer },
            { typeof(EcActionTweenMoverTile), (int)act.EcActionTweenMoverTile },
            { typeof(EcSpriteRenamerTile), (int)act.EcSpriteRenamerTile },
            { typeof(EcTileAnimationRun), (int)act.EcTileAnimationRun },
            { typeof(EcSpriteAnimation), (int)act.EcSpriteAnimation },
            { typeof(EcCartFly), (int)act.EcCartFly },
            { typeof(EcWinFly), (int)act.EcWinFly },
            { typeof(EcPumkinFly), (int)act.EcPumkinFly },
            { typeof(EcMulticolorAnim), (int)act.EcMulticolorAnim },
            { typeof(EcTimerBombTurns), (int)act.EcTimerBombTurns },
            { typeof(EcMulticolor), (int)act.EcMulticolor }
        };

        protected List<List<EcActionBase>> _actionQueue = new List<List<EcActionBase>>();
        private int _completedInStep;
        private bool _isPlaying;

        /// <summary>Queues the action as a new step after the others.</summary>
        public void AddEcAction(EcActionBase ecAction)
        {
            _actionQueue.Add(new List<EcActionBase> { ecAction });
            RegisterInAnimation();
        }

        /// <summary>Adds the action to the last step, so it plays together with it.</summary>
        public void JoinEcAction(EcActionBase ecAction)
        {
            if (_actionQueue.Count == 0) _actionQueue.Add(new List<EcActionBase>());
            _actionQueue[_actionQueue.Count - 1].Add(ecAction);
            RegisterInAnimation();
        }

        /// <summary>Queues each action of the chain as a step of its own, in the chain's order.</summary>
        public void AddChainToQueue(EcChain chain)
        {
            foreach (var ecAction in chain.GetList()) _actionQueue.Add(new List<EcActionBase> { ecAction });
            RegisterInAnimation();
        }

        private void RegisterInAnimation()
        {
            if (this is GemMono) BoardVisualController.Instance.AddObjToStackAnimation(this);
        }

        /// <summary>Plays the first step of the queue, unless a step is already playing.</summary>
        public void PlayChainQueue()
        {
            if (_isPlaying || _actionQueue.Count == 0) return;
            _isPlaying = true;
            _completedInStep = 0;
            foreach (var ecAction in _actionQueue[0].ToArray()) PlayEcAction(ecAction);
        }

        /// <summary>Each action calls this once when its visual is done.</summary>
        protected void CompliteEcAction()
        {
            OnCompliteEcAction();
            if (!_isPlaying || _actionQueue.Count == 0) return;
            _completedInStep++;
            if (_completedInStep < _actionQueue[0].Count) return;
            _isPlaying = false;
            ComplitePlay();
        }

        /// <summary>The current step is done: the next one plays, or the end of the queue is reported.</summary>
        protected virtual void ComplitePlay()
        {
            _actionQueue.RemoveAt(0);
            if (_actionQueue.Count > 0)
            {
                PlayChainQueue();
                return;
            }
            OnEndOFActionQueue();
            BoardVisualController.Instance.EndAnimationCallBack(this);
        }

        protected abstract void PlayEcAction(EcActionBase ecActionBase);

        protected virtual void OnCompliteEcAction()
        {
        }

        protected virtual void OnEndOFActionQueue()
        {
        }

        /// <summary>Called on the object whose report ended the whole animation run.</summary>
        public virtual void OnEndOfAllGemsActionsQueue()
        {
        }
    }
}
