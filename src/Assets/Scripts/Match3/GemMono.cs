/*
 * Keeps the on-screen view of one board gem in step with its logic gem (sprite, animated fruit,
 * timer label) and plays the visual actions queued for it. PlayEcAction sends each queued action,
 * by its runtime type, to a handler that spawns pooled effects or builds DOTween sequences. The
 * handler then calls CompliteEcAction, either at once or when its animation ends, so the next
 * queued action can start. Hint and last-move tweens are kept in _runTimeSequences and are killed
 * on the PlayAnimations broadcast or when the game state leaves CanMove. Their OnKill callback
 * puts the transforms and colour back to their defaults. Timings, offsets and effect prefabs come
 * from BoardVisualController.Instance, and spawned effects are ended through their own Stop
 * methods.
 */
using System;
using System.Collections;
using System.Linq;
using Assets.Scripts.Match3.UI;
using CodeStage.AntiCheat.ObscuredTypes;
using DarkTonic.MasterAudio;
using PathologicalGames;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Audio;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Assets.Scripts.Match3
{
    public class GemMono : ObjectMono
    {
        /// <summary>
        /// Animated fruit objects indexed by base colour: "Color1_Base" shows element 0 and
        /// "Color6_Base" shows element 5, so the array needs at least six entries. At most one of
        /// them is active at a time.
        /// </summary>
        public GameObject[] FruitsAnimated;

        /// <summary>
        /// Index into FruitsAnimated of the fruit being shown, or -1 once DisableSpecificFruits has
        /// hidden them all. As an int field it starts at 0 until the first sprite change sets it.
        /// </summary>
        public int currentfruitNum;

        /// <summary>
        /// Handle of the running cooldown coroutine. StartCoroutine and StopCoroutine need the same
        /// IEnumerator instance.
        /// </summary>
        IEnumerator _FruitsAnimationCooldown = null;
        
        // logic
        public UISprite SpriteView;
        /// <summary>
        /// Child transform that the hint tween moves, scales and rotates. MakeExplozion moves and
        /// scales its parent rather than the transform itself.
        /// </summary>
        public Transform AnimTipTransform;
        /// <summary>
        /// Turns-left label. Its parent object is shown and hidden together with it.
        /// </summary>
        public UILabel TurnsToDestroy;


        /// <summary>
        /// Frame animator for action-driven sprite animations. It is enabled in PlaySpriteAnimator
        /// and disabled in StopSpAnima.
        /// </summary>
        public UISpriteAnimationExt SpriteAnimation;
        public UISprite DebugView;

        /// <summary>
        /// Logic model this view mirrors. Its X/Y are used for the object name, board lookups and
        /// effect positions.
        /// </summary>
        public Gem LogicGem;

        /// <summary>
        /// True while PlaySpriteAnimator's animation is running. CompliteMoveTween checks it to
        /// stop that animation at the end of its current loop.
        /// </summary>
        bool _spriteAnimatorIsPlaying = false;

        /// <summary>
        /// Hint and last-move sequences still running. Finished ones remove themselves, and
        /// StopAllAnimation kills whatever is left.
        /// </summary>
        List<Sequence> _runTimeSequences= new List<Sequence>();     

        /// <summary>
        /// The listeners are added here and removed in OnDisable in matching pairs, so a disabled
        /// gem receives no broadcasts.
        /// </summary>
        void OnEnable()
        {
            
            Messenger.AddListener(GameEvents.PlayAnimations.ToString(), PlayAnimation);
            Messenger.AddListener<GameState>(GameEvents.ChangeGameState.ToString(), ChangeGameStateLogic);
        }

        void OnDisable()
        {
          

            Messenger.RemoveListener(GameEvents.PlayAnimations.ToString(), PlayAnimation);
            Messenger.RemoveListener<GameState>(GameEvents.ChangeGameState.ToString(), ChangeGameStateLogic);
        }

        /// <summary>
        /// For example, X = 3 and Y = 4 gives "Gem_3_4".
        /// </summary>
        public void SetName()
        {
            name = "Gem_" + LogicGem.X + "_" + LogicGem.Y;
        }

        /// <summary>
        /// Refreshes the view from the logic gem: the sprite name (which also picks the fruit), a
        /// hidden debug overlay and the timer label.
        /// </summary>
        public void SetView()
        {
            SetNewSpriteName(LogicGem.GetViewName());
            SetDebugView(false);
            SetLiveTurnsView();
        }

        /// <summary>
        /// Shows the turn count while LogicGem.Timer is above zero. At zero or below, it clears the
        /// text and hides both the label and its parent.
        /// </summary>
        void SetLiveTurnsView()
        {
            if (TurnsToDestroy == null) 
            {
                return;
            }

            if (LogicGem.Timer > 0)
            {
                TurnsToDestroy.text = LogicGem.Timer.ToString();
                NGUITools.SetActive(TurnsToDestroy.gameObject, true);
                NGUITools.SetActive(TurnsToDestroy.gameObject.transform.parent.gameObject, true);
            }
            else
            {
                TurnsToDestroy.text = string.Empty;
                NGUITools.SetActive(TurnsToDestroy.gameObject, false);
                NGUITools.SetActive(TurnsToDestroy.gameObject.transform.parent.gameObject, false);
            }
        }

        public void SetDebugView(bool state)
        {
            if (DebugView != null)
            {
                NGUITools.SetActive(DebugView.gameObject, state);
            }
        }

        /// <summary>
        /// Endless wait loop. The first wait is 1 to 4 whole seconds, because the integer
        /// Random.Range excludes its upper bound. Every later wait is 5 to 29 seconds. It only ends
        /// when StopAnimationCooldowns stops it.
        /// </summary>
        IEnumerator FruitsAnimationCooldown(Animator anim)
        {
            var rndTime = UnityEngine.Random.Range(1, 5);

            while (true)
            {
                yield return new WaitForSeconds(rndTime);
                rndTime = UnityEngine.Random.Range(5, 30);
            } 
        }

        /// <summary>
        /// Stops the stored coroutine, if one was ever started. The handle is not cleared, so a
        /// later stop on it is repeated harmlessly.
        /// </summary>
        private void StopAnimationCooldowns()
        {
            if (_FruitsAnimationCooldown != null) 
            {
                StopCoroutine(_FruitsAnimationCooldown);
            }
        }

        /// <summary>
        /// Stopping the previous coroutine first keeps at most one cooldown loop alive per gem.
        /// </summary>
        private void StartAnimationCooldowns(Animator anim)
        {
            StopAnimationCooldowns();

            _FruitsAnimationCooldown = FruitsAnimationCooldown(anim);

            StartCoroutine(_FruitsAnimationCooldown); 
        }

        /// <summary>
        /// Applies a sprite name and chooses between the flat sprite and an animated fruit.
        /// </summary>
        void SetNewSpriteName(string spname)
        { 
            // StopSpAnima writes its own name into spriteName, so it must run before the new name
            // is set, or that name would be overwritten.
            StopSpAnima();
            SpriteView.spriteName = spname;

            // The six base colour names switch to fruit index N-1 and hide the flat sprite. Any
            // other name, including an empty string, shows the flat sprite and hides every fruit.
            switch (SpriteView.spriteName)
            {
                case "Color1_Base":
                    EnableSpecificFruit(0);
                    SpriteView.gameObject.SetActive(false);
                    break;
                case "Color2_Base":
                    EnableSpecificFruit(1);
                    SpriteView.gameObject.SetActive(false);
                    break;
                case "Color3_Base":
                    EnableSpecificFruit(2);
                    SpriteView.gameObject.SetActive(false);
                    break;
                case "Color4_Base":
                    EnableSpecificFruit(3);
                    SpriteView.gameObject.SetActive(false);
                    break;
                case "Color5_Base":
                    EnableSpecificFruit(4);
                    SpriteView.gameObject.SetActive(false);
                    break;
                case "Color6_Base":
                    EnableSpecificFruit(5);
                    SpriteView.gameObject.SetActive(false);
                    break;
                default:
                    SpriteView.gameObject.SetActive(true);
                    StopAnimationCooldowns();
                    DisableSpecificFruits();
                    break;
            }
        }

        /// <summary>
        /// Hides every fruit, shows the chosen one and registers its FruitAnimationController with
        /// the board controller. The index is recorded so DisableSpecificFruits can unregister that
        /// controller later.
        /// </summary>
        void EnableSpecificFruit(int num) {
            foreach (var item in FruitsAnimated)
            {
                item.SetActive(false);
            }
            FruitsAnimated[num].SetActive(true);

            BoardVisualController.Instance.AddGemAnim(FruitsAnimated[num].GetComponent<FruitAnimationController>());
            currentfruitNum = num;
        }

        /// <summary>
        /// Hides every fruit and sets the -1 sentinel, so a second call in a row does not try to
        /// unregister again.
        /// </summary>
        void DisableSpecificFruits() {
            
            foreach (var item in FruitsAnimated)
            {
                item.SetActive(false);
            }
            // Unregisters the fruit's controller only when a fruit was shown.
            if (currentfruitNum != -1) {
                BoardVisualController.Instance.RemoveGemAnim(FruitsAnimated[currentfruitNum].GetComponent<FruitAnimationController>());
            }
            currentfruitNum = -1;
        }

        /// <summary>
        /// Handler for the PlayAnimations broadcast. It cancels any running hint or last-move
        /// tweens.
        /// </summary>
        void PlayAnimation()
        {
            StopAllAnimation();
        }

        void ChangeGameStateLogic(GameState gameState)
        {
            // Leaving the CanMove state kills the hint and last-move sequences. Their OnKill
            // callbacks reset the visuals.
            if (gameState != GameState.CanMove)
            {
                StopAllAnimation();
            }
        }

        /// <summary>
        /// Hint wobble between this gem and another. isFirst picks the rotation sign, so the two
        /// gems of a suggested swap tilt opposite ways. Each cycle moves the tip to the midpoint of
        /// the two tips while scaling and rotating, then back to the sprite's position at scale 1
        /// and zero rotation.
        /// </summary>
        public void RunHelperTween(bool isFirst, GemMono otherGemReference)
        {
            float switchDirection = 1;
            if (!isFirst) {
                switchDirection = -1;
            }
            var mySequence = DOTween.Sequence();

            var midRot = new Vector3(0, 0, switchDirection * BoardVisualController.Instance.GemsHelpRotation);
            var defRot = new Vector3(0, 0, 0);
            // World-space midpoint of the two tips. For example, tips at x = 0 and x = 2 meet at x
            // = 1.
            var offset = new Vector3((AnimTipTransform.transform.position.x + otherGemReference.AnimTipTransform.transform.position.x)/ 2, (AnimTipTransform.transform.position.y + otherGemReference.AnimTipTransform.transform.position.y)/ 2, (AnimTipTransform.transform.position.z + otherGemReference.AnimTipTransform.transform.position.z)/ 2);

            // Joined tweens start together with the appended move, so the move, scale and rotation
            // of one half-cycle each take GemsHelpDuration.
            mySequence.Append(AnimTipTransform.transform.DOMove(offset, BoardVisualController.Instance.GemsHelpDuration));
            mySequence.Join(AnimTipTransform.transform.DOScale(BoardVisualController.Instance.GemsHelpScale, BoardVisualController.Instance.GemsHelpDuration));
            mySequence.Join(AnimTipTransform.transform.DORotate(midRot, BoardVisualController.Instance.GemsHelpDuration));

            // The return target is SpriteView's world position at build time. Later moves of the
            // gem are not tracked.
            mySequence.Append(AnimTipTransform.transform.DOMove(SpriteView.transform.position, BoardVisualController.Instance.GemsHelpDuration));

            mySequence.Join(AnimTipTransform.transform.DOScale(new Vector3(1,1,1), BoardVisualController.Instance.GemsHelpDuration));
            mySequence.Join(AnimTipTransform.transform.DORotate(defRot, BoardVisualController.Instance.GemsHelpDuration));

            // Three restarts, so the sequence lasts 6 × GemsHelpDuration in total.
            mySequence.SetLoops(3, LoopType.Restart);
            // DOTween fires OnKill both on an explicit Kill and on the automatic kill after
            // completion. Either way, the tip's transform is reset.
            mySequence.OnKill(SetDefaultState);
            // Removing the finished sequence stops StopAllAnimation from later calling Kill on it.
            mySequence.OnComplete(() =>
            {
                CompliteRunTimeAnimation(mySequence);
            });
            _runTimeSequences.Add(mySequence);
        }

        /// <summary>
        /// Runs a AI help tween.
        /// </summary>
        public void RunAiHelperTween()
        {
            // Relative colour tween that subtracts 0.5 from each RGB channel over 2 s. Twelve yoyo
            // loops take 24 s, and the even count ends on the starting colour. OnKill then sets
            // the colour back to white.
            var mySequence = DOTween.Sequence();
            
           
            var someTween = DOTween.To(() => SpriteView.color, x => SpriteView.color = x, new Color(-.5f , -.50f, -.50f), 2).SetRelative().SetLoops(12, LoopType.Yoyo);
            mySequence.Append(someTween);
            mySequence.OnKill(SetDefaultState);
            mySequence.OnComplete(() =>
                {
                    CompliteRunTimeAnimation(mySequence);
                });
            _runTimeSequences.Add(mySequence);
        }

        /// <summary>
        /// Runs the last move tween.
        /// </summary>
        public void RunLastMoveTween()
        {
            // Same shape as the AI hint, but it darkens by a full 1.0 per channel. Eleven yoyo
            // loops take 22 s, and the odd count ends on the darkened colour, which the OnKill
            // reset turns back to white.
            var mySequence = DOTween.Sequence();


            var someTween = DOTween.To(() => SpriteView.color, x => SpriteView.color = x, new Color(-1f , -1f, -1f), 2).SetRelative().SetLoops(11, LoopType.Yoyo);
            mySequence.Append(someTween);
            mySequence.OnKill(SetDefaultState);
            mySequence.OnComplete(() =>
                {
                    CompliteRunTimeAnimation(mySequence);
                });
            _runTimeSequences.Add(mySequence);
        }

        /// <summary>
        /// Called from a sequence's OnComplete. The Contains check makes it harmless when
        /// StopAllAnimation has already replaced the list.
        /// </summary>
        void CompliteRunTimeAnimation(Sequence mySequence)
        {
            if (_runTimeSequences.Contains(mySequence))
            {
                _runTimeSequences.Remove(mySequence);
            }
        }

        /// <summary>
        /// Resets the tip and the sprite to zero local position, unit scale and zero rotation, and
        /// sets the sprite colour to opaque white. This undoes every runtime hint tween and the
        /// darkening tweens.
        /// </summary>
        void SetDefaultState()
        {
            AnimTipTransform.transform.localPosition = new Vector3(0,0,0);
            AnimTipTransform.transform.localScale = new Vector3(1, 1, 1);
            AnimTipTransform.transform.localEulerAngles = new Vector3(0, 0, 0);

            SpriteView.transform.localPosition = new Vector3(0, 0, 0);
            SpriteView.transform.localScale = new Vector3(1, 1, 1);
            SpriteView.transform.localEulerAngles = new Vector3(0, 0, 0);

            SpriteView.color = new Color(1, 1, 1, 1);

        }

        /// <summary>
        /// Kills every runtime sequence, and each kill runs SetDefaultState through OnKill. Kill
        /// without completing does not fire OnComplete, so the list is not changed during the loop.
        /// It is then replaced with a new empty list.
        /// </summary>
        void StopAllAnimation()
        {
            if (_runTimeSequences.Count == 0) return;

            foreach (var runTimeSequence in _runTimeSequences)
            {
                runTimeSequence.Kill();
            }
            _runTimeSequences= new List<Sequence>();
        }

        /// <summary>
        /// Dispatches one queued action. TypeEcDict maps the action's runtime type to an act value.
        /// Most handlers end with CompliteEcAction; the error paths that log and return do not call
        /// it.
        /// </summary>
        protected override void PlayEcAction(EcActionBase ecActionBase)
        {
            var type = ecActionBase.GetType();

            // An unmapped type is logged, and the action is not completed.
            if (!TypeEcDict.ContainsKey(type))
            {
                Debug.LogError("Undiffended action");
                return;
            }

            act typeul = (act)TypeEcDict[type];
            switch (typeul)
            {
                case act.EcActionTweenMover:
                    PlayEcActionTweenMover((EcActionTweenMover)ecActionBase);
                    break;
                case act.EcActionParticleLine:
                    PlayEcActionParticleLine((EcActionParticleLine)ecActionBase);
                    break;
                case act.EcActionParticleBase:
                    PlayEcActionParticleBase((EcActionParticleBase)ecActionBase);
                    break;
                // The pause runs as a coroutine, so its completion arrives after PauseTime
                // seconds. It stops if this object is disabled first.
                case act.EcPause:
                    StartCoroutine(PlayEcActionPause((EcPause) ecActionBase));
                    break;
                case act.EcScore:
                    PlayEcScore((EcScore) ecActionBase);
                    break;
                case act.EcRecipetFly:
                    PlayEcRecipetFly((EcRecipetFly) ecActionBase);
                    break;
                case act.EcMasterAudioSound:
                    PlaySound((EcMasterAudioSound) ecActionBase);
                    break;
                case act.EcSpriteFill:
                    PlayFillSprite((EcSpriteFill) ecActionBase);
                    break;
                case act.EcSpriteRenamer:
                    PlayEcSpriteRenamer((EcSpriteRenamer) ecActionBase);
                    break;
                case act.EcTileAnimationRun:
                    PlayEcTileAnim((EcTileAnimationRun) ecActionBase);
                    break;
                case act.EcSpriteAnimation:
                    PlaySpriteAnimator((EcSpriteAnimation) ecActionBase);
                    break;
                case act.EcCartFly:
                    PlayFlyToCart((EcCartFly) ecActionBase);
                    break;
                case act.EcWinFly:
                    PlayWinFly((EcWinFly) ecActionBase);
                    break;
                case act.EcPumkinFly:
                    PlayPumkinFly((EcPumkinFly) ecActionBase);
                    break;
                case act.EcMulticolorAnim:
                    PlayEcMulticolorAnim((EcMulticolorAnim) ecActionBase);
                    break;
                case act.EcTimerBombTurns:
                    PlayEcTurnsLive((EcTimerBombTurns) ecActionBase);
                    break;
                case act.EcMulticolor:
                    PlayEcMulticolor((EcMulticolor) ecActionBase);
                    break;
                
                // A type that is in the dictionary but has no case here is logged and not
                // completed.
                default:
                    Debug.LogError("Undefined action for this object");
                    break;

            }
        }

        /// <summary>
        /// Starts the target's chain queue and completes straight away, without waiting for that
        /// queue.
        /// </summary>
        void PlayEcTileAnim(EcTileAnimationRun ecActionBase) {
            ecActionBase.Target.PlayChainQueue();
            CompliteEcAction();
        }

        /// <summary>
        /// Resolves the action's board coordinates to logic gems and hands CompliteEcAction to the
        /// effect as its callback. The action then completes only after every hop's delay has
        /// passed.
        /// </summary>
        void PlayEcMulticolor(EcMulticolor info)
        {
            var targetGems = new List<Gem>();
            
            foreach (var tg in info.ListGems)
            {
                targetGems.Add(BoardVisualController.Instance.GetGemByCoords(tg).LogicGem);
            }
            Debug.Log("MULTICOLOR ANIMATION cnt: " + info.ListGems.Count + "; Gem: " + LogicGem.X + ":" + LogicGem.Y);
            CreateMulticolorEffect(targetGems, LogicGem, info.NewSpriteName, CompliteEcAction);
        }


        /// <summary>
        /// Orders the targets into a chain of neighbours, starting with the element at index 0. It
        /// removes items from the list it is given as it works.
        /// </summary>
        List<Gem> GemMulticolorSorting_3(List<Gem> targetGems)
        {
            var result = new List<Gem>();

            // The first element seeds both the search point and the result, so the list must not
            // be empty.
            Gem tmpGem = targetGems[0];
            Gem nextGem = targetGems[0];
            targetGems.RemoveAt(0);
            result.Add(tmpGem);
            var toDelete = new List<Gem>();
            // At most 11 rounds, stopping early once every target has been placed. Targets not
            // reached within those rounds are left out of the result.
            for (int c = 0; targetGems.Count != 0 && c <= 10; c++)
            {
                // The ring value passed to GetNeighbors grows from 1 to 9. Setting i to 99 leaves
                // this loop as soon as a ring contains a remaining target.
                for (int i = 1; i <= 9; i++)
                {
                    var n = BoardSearch.GetNeighbors(GameLoader.Instance.CurGC.CurrentBoard, tmpGem.X, tmpGem.Y,
                        StructureSearch.Squad, false, i);
                    bool atLastOneFinded = false;
                    
                    foreach (var neighbor in n)
                    {
                        toDelete.Clear();
                        foreach (var tg in targetGems)
                        {
                            // Each match is appended in the order GetNeighbors returns it and
                            // becomes the next search point. If several match, the last one found
                            // wins.
                            if (tg == neighbor)
                            {
                                result.Add(tg);
                                toDelete.Add(tg);
                                atLastOneFinded = true;
                                nextGem = neighbor;
                            }
                        }
                        // Removal happens after the inner loop, because removing from targetGems
                        // while enumerating it would throw.
                        foreach (var td in toDelete)
                        {
                            targetGems.Remove(td);
                        }
                    }
                    // When nothing matched, nextGem is unchanged, so the search point stays where
                    // it was for the next ring.
                    tmpGem = nextGem;
                    if (atLastOneFinded)
                    {
                        i = 99;
                    }
                }
            }

            // The source gem is first, followed by the targets in discovery order.
            return result;

        }       

        /// <summary>
        /// Creates the multicolor effect.
        /// </summary>
        /// <param name="targetGems">Target gems.</param>
        /// <param name="sourceGem">Source gem.</param>
        /// <param name="newSpriteName">New sprite name.</param>
        /// <param name="callback">Callback.</param>
        public void CreateMulticolorEffect(List<Gem> targetGems, Gem sourceGem, string newSpriteName, Action callback)
        {
            // The source gem is put at index 0, so the ordering starts the chain from it. This
            // changes the caller's list before it is replaced by the sorted copy.
            targetGems.Insert(0, sourceGem);
            targetGems = GemMulticolorSorting_3(targetGems);

            int iteration = 0;
            Vector3 pos = BoardVisualController.Instance.GetgemPos(sourceGem.X, sourceGem.Y);
            // set speed multi!
            float speedMulti = 0.1f;

            // One long-lived ray effect travels from gem to gem. If its ParticlesFromPool
            // component is missing, the method logs and returns before any hop or callback is
            // scheduled.
            ParticlesFromPool temp2 = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(BoardVisualController.Instance.MulticolorEffectRaysLongLife).GetComponent<ParticlesFromPool>();
            
            if (temp2 == null)
            {
                Debug.LogError("ERORR NOT FOUND ParticlesFromPool");
                return;
            }

            temp2.gameObject.transform.position = pos;
            var particleSystemOwn = temp2.ParticleSystemT.gameObject.GetComponent<ParticleSystem>();

            // Particle lifetime matches the whole chain. For example, a source plus four targets
            // gives 0.1 × 5 = 0.5 s.
            particleSystemOwn.startLifetime = speedMulti * 1 * targetGems.Count;
            
            // it works with iterations, only one animation 
            temp2.Play();
            
            var callbackL = callback;

            // Each hop moves the ray to the next gem in 0.1 s, delayed by its index × 0.1 s. Hops
            // therefore run back to back: with five gems they start at 0, 0.1, 0.2, 0.3 and 0.4 s.
            foreach (var gm in targetGems)
            {
                // A per-iteration copy for the closure, so each OnComplete sees its own gem.
                Gem gmTemp = gm;
                temp2.gameObject.transform.DOMove(BoardVisualController.Instance.GetgemPos(gm.X, gm.Y), speedMulti).OnComplete(
                    () => {
                        ParticlesFromPool temp3 = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(BoardVisualController.Instance.ParticleElectroExplozion).GetComponent<ParticlesFromPool>();
                        temp3.transform.position = BoardVisualController.Instance.GetgemPos(gmTemp.X, gmTemp.Y);
                        MakeExplozion(new CoordinatsPair(gmTemp.X, gmTemp.Y), 30f);                        
                        MasterAudio.PlaySound(SoundNames.Bang2.ToString());
                    }
                ).SetDelay(iteration * speedMulti);
                iteration++;
            }
            // Empty float tween used as a timer. It runs for the chain length × 0.1 s (0.5 s for
            // five gems), then invokes the callback.
            DOVirtual.Float(0, 1, iteration * speedMulti, value =>
            {
            }).OnComplete(
                () =>
                {
                    callbackL();
                });

        }

        /// <summary>
        /// Pushes the gems around a point outward and lets them spring back. Each neighbour's
        /// offset axis comes from its grid delta: the column difference gives local x, and the
        /// negated row difference gives local y.
        /// </summary>
        public void MakeExplozion(CoordinatsPair coords, float explosionPower = 60)
        {
            var nb = BoardSearch.GetNeighbors(GameLoader.Instance.CurGC.CurrentBoard, coords.X, coords.Y,
                StructureSearch.Squad, true);
            foreach (var gemm in nb)
            {
                var coordsPair = new CoordinatsPair(gemm.X, gemm.Y);
                var gem = BoardVisualController.Instance.GetGemByCoords(coordsPair);
                // Deltas above 0.1 in size are inverted, so nearer gems move further. For example,
                // a neighbour at X+1 gives y = -1 and a local move of (0, -power, 0), while one at
                // Y+2 gives x = 0.5 and a move of (power/2, 0, 0).
                float x = gemm.Y - coords.Y;
                float y = -(gemm.X - coords.X);

                if (Math.Abs(x) > 0.1f) x = 1 / x;
                if (Math.Abs(y) > 0.1f) y = 1 / y;

                
                var tmpVect = new Vector3(x, y, 0);

                // The parent of the neighbour's tip is moved, so the hint tweens on the tip itself
                // are not disturbed.
                var tmpTransform = gem.AnimTipTransform.gameObject.transform.parent;
                
                // Killing earlier tweens on this transform stops overlapping explosions from
                // fighting over its position and scale.
                tmpTransform.DOKill();
                // Moves out in 0.1 s and back to the local origin in 0.2 s. At the same time it
                // scales to 1.3 and back to 1 over 0.2 s each.
                tmpTransform.DOLocalMove(
                    new Vector3(explosionPower * tmpVect.x, 
                                explosionPower * tmpVect.y, 
                                0), 0.1f).OnComplete(() =>
                       {
                           tmpTransform.DOLocalMove(
                               new Vector3(0,0,0), 0.2f);
                       });
   
                tmpTransform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.2f).OnComplete(() =>
                        {
                            tmpTransform.DOScale(new Vector3(1, 1, 1), 0.2f);
                        });

            }
        }

        /// <summary>
        /// Renames the sprite, which also switches the fruit, then completes. With no SpriteView it
        /// logs and returns without completing.
        /// </summary>
        void PlayEcSpriteRenamer(EcSpriteRenamer q)
        {
            if (SpriteView == null)
            {
                Debug.LogWarning("Not found sprite view");
                return;
            }
            SetNewSpriteName(q.NewSpriteName);
            CompliteEcAction();
        }

        /// <summary>
        /// Shows the gem changing colour: a pooled copy carrying the old sprite jumps away while
        /// this gem takes the new sprite.
        /// </summary>
        void PlayEcMulticolorAnim(EcMulticolorAnim q)
        {
            if (SpriteView == null)
            {
                Debug.LogWarning("Not found sprite view");
                return;
            }

            var mySequence = DOTween.Sequence();

            ReceptFlyGem pfp = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(BoardVisualController.Instance.FlyGemEffect).GetComponent<ReceptFlyGem>();
            if (pfp == null)
            {
                Debug.LogError("ERORR NOT FOUND ReceptFlyGem");
                return;
            }

            // The old name must be copied to the flying copy before SetNewSpriteName replaces it.
            pfp.View.spriteName = SpriteView.spriteName;
            SetNewSpriteName(q.NewSpriteName);

            pfp.transform.SetAsParent(transform);

            // The jump target is a world point at a random x within ±DestroySimpleGemOffsetX and a
            // fixed height of DestroySimpleGemOffsetY. The jump power is the copy's y + 1.25.
            var newGemPos = new Vector3(UnityEngine.Random.Range(-BoardVisualController.Instance.DestroySimpleGemOffsetX, BoardVisualController.Instance.DestroySimpleGemOffsetX), BoardVisualController.Instance.DestroySimpleGemOffsetY, pfp.transform.position.z);
            float y = 1.0f + pfp.transform.position.y + 0.25f;
            var destroySimpleGemTween = pfp.transform.DOJump(newGemPos, y, 1, q.TweenDuration);
                                                    
            mySequence.Append(destroySimpleGemTween);
            // The copy spins to a random angle over half the duration and grows to 1.5 in 0.15 s.
            mySequence.Join(pfp.transform.DORotate(new Vector3(0, 0, UnityEngine.Random.Range(BoardVisualController.Instance.MinGemRotation, BoardVisualController.Instance.MaxGemRotation)), q.TweenDuration / 2));
            mySequence.Join(pfp.transform.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.15f).OnComplete(
                    () => {
                        // When the action carries a colour, the copy's sprite becomes "Color" +
                        // the enum's integer + "_Base". An enum value of 2, for example, gives
                        // "Color2_Base".
                        if (q.gemColor != GemColor.NoColor)
                        {
                            //replace name, for old color
                            pfp.View.spriteName = "Color" + (int)q.gemColor + "_Base";
                        }

                        var particleEffect = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(BoardVisualController.Instance.SimpleDestroyEffect_name);
                        particleEffect.position = pfp.transform.position;
                        particleEffect.localScale = new Vector3(1,1,1);
                       
                        particleEffect.gameObject.GetComponent<ParticlesFromPool>().Play();

                        // After the burst, the copy keeps shrinking or growing toward
                        // DestroySimpleGemScaleTo for a full TweenDuration. This runs
                        // independently of mySequence's end.
                        pfp.transform.DOScale(BoardVisualController.Instance.DestroySimpleGemScaleTo, q.TweenDuration).OnComplete(
                            () => {
                            });
                    }
                ));

            // The copy is stopped when the jump sequence ends, not when the action completes.
            mySequence.OnComplete(()=> {
                pfp.Stop();
                });

            // Completion is tied to this short 0.1 s scale of the gem itself, so the action queue
            // goes on while the copy is still flying.
            Sequence osc = DOTween.Sequence();

            osc.Append(transform.DOScale(q.TweenChangeScale, 0.1f));
            osc.OnComplete(CompliteMoveTween);
        }

        /// <summary>
        /// Plays the named MasterAudio sound and completes straight away. The "GemDestroyBomb" name
        /// also pushes the neighbours with the default power of 60 and creates a circle effect of
        /// size 2 at this gem.
        /// </summary>
        void PlaySound(EcMasterAudioSound q)
        {
            if(q.SoundName == "GemDestroyBomb") {
                MakeExplozion(new CoordinatsPair(LogicGem.X, LogicGem.Y));
                BoardVisualController.Instance.CreateSmartCircleEffect(2, BoardVisualController.Instance.GetgemPos(LogicGem.X, LogicGem.Y));
            }
            MasterAudio.PlaySound(q.SoundName);
            CompliteEcAction();
        }

        /// <summary>
        /// Sets fill direction and inversion, starts draining fillAmount to 0 over Duration, and
        /// completes without waiting for the drain.
        /// </summary>
        void PlayFillSprite(EcSpriteFill q)
        {
            SpriteView.fillDirection = (UISprite.FillDirection)q.DirectionFill;
            SpriteView.invert = q.IsInvert;
            
            DOTween.To(() => SpriteView.fillAmount, x => SpriteView.fillAmount = x, 0, q.Duration);
            Debug.LogWarning("Try Fiil");
            CompliteEcAction();
        }



        /// <summary>
        /// Flies a pooled copy from PumpkinFlyFrom onto this gem in 0.25 s. On arrival it hides the
        /// copy's sprite name, punches the gem's scale and calls the callback at once. The copy is
        /// stopped one second later.
        /// </summary>
        void CreatePumpkinFlyiIn(EcPumkinFly q, Action callback)
        {

            ReceptFlyGem pfp = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(q.FlyEffectTransform).GetComponent<ReceptFlyGem>();

            if (pfp == null)
            {
                Debug.LogError("ERORR NOT FOUND ReceptFlyGem");
                return;
            }
            pfp.View.spriteName = q.SpriteNameBefore;
            pfp.transform.SetAsParent(BoardVisualController.Instance.PumpkinFlyFrom);

            // Uses the coroutine slerp, so the callback is lost if this object is disabled
            // mid-flight.
            DOSlerpPosition_World(pfp.transform, transform.position, 0.25f, () =>
            {
                pfp.View.spriteName = "NONE";
                transform.gameObject.transform.DOPunchScale(new Vector3(1.15f, 1.15f, 1.15f), 0.25f);

                // Empty float tween used as a one-second timer before stopping the copy. The null
                // check guards against Unity objects destroyed in the meantime.
                DOVirtual.Float(0, 1, 1, value => { }).OnComplete(
                    () => {
                        if (pfp != null)
                        {
                            pfp.Stop();
                        }
                    }
                    );

                callback();
                   

            });
        }

        /// <summary>
        /// Pumpkin arrival chain: the copy flies in, a directed particle burst starts at
        /// TurnsTransform, a type-specific boom plays on this gem, and the action completes 0.7 s
        /// later.
        /// </summary>
        public void PlayPumkinFly(EcPumkinFly q)
        {

            if (q.ParticleEffect == null || q.TurnsTransform == null)
            {
                Debug.LogError("Not found need component " + LogicGem);
                return;
            }

            CreatePumpkinFlyiIn(q, () => {

                // A missing ParticlesFromPool on either spawn logs and returns, and the action is
                // not completed.
                var particleEffect = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(q.ParticleEffect).GetComponent<ParticlesFromPool>();
                if (particleEffect == null)
                {
                    Debug.LogError("ERORR NOT FOUND ParticlesFromPool");
                    return;
                }

                particleEffect.transform.SetAsParent(q.TurnsTransform);
                particleEffect.Play();

                var ps = particleEffect.ParticleSystemT.GetComponent<ParticleSystem>();
                // The point 2p − g lies on the line from the gem through p, beyond p. LookAt
                // therefore points the system away from the gem. For example, p = (1,0,0) and g =
                // (0,0,0) gives a look target of (2,0,0).
                particleEffect.ParticleSystemT.transform.LookAt((2f * particleEffect.ParticleSystemT.position) - transform.position);
                var range = Mathf.Abs(Vector3.Distance(transform.position, particleEffect.ParticleSystemT.position));

                // The particle size scales with distance. A gem 8.2 units away gives a start size
                // of 2.
                ps.startSize = range / 4.1f;

                // DIXIE SPAWN AND LANDING
                particleEffect = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(BoardVisualController.Instance.GetDixieBoomEffectByType(q.curDixieType)).GetComponent<ParticlesFromPool>();
                if (particleEffect == null)
                {
                    Debug.LogError("ERORR NOT FOUND ParticlesFromPool");
                    return;
                }

                particleEffect.transform.SetAsParent(transform);
                particleEffect.Play();

                // A move to its own position does not change where the effect is. It only delays
                // the completion call by 0.7 s.
                particleEffect.transform.DOMove(particleEffect.transform.position, 0.7f).OnComplete(
                    () => {
                        PlayWinFlySecond(q);
                    });
            });
        }

        /// <summary>
        /// The overload for pumpkin actions. Its only job is to complete the action.
        /// </summary>
        void PlayWinFlySecond(EcPumkinFly q)
        {
            CompliteEcAction();
        }

        /// <summary>
        /// A particle starts at TurnsTransform, WinGemFly is broadcast, the particle slerps onto
        /// this gem in 0.2 s, and then the EcWinFly overload of PlayWinFlySecond plays the boom and
        /// completes.
        /// </summary>
        public void PlayWinFly(EcWinFly q)
        {
            if (q.ParticleEffect == null || q.ParticleEffectBoom == null || q.TurnsTransform == null)
            {
                Debug.LogError("Not found need component " + LogicGem);
                return;
            }

            var particleEffect = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(q.ParticleEffect).GetComponent<ParticlesFromPool>();
            if (particleEffect == null)
            {
                Debug.LogError("ERORR NOT FOUND ParticlesFromPool");
                return;
            }
            Messenger.Broadcast(GameEvents.WinGemFly.ToString());
            particleEffect.transform.SetAsParent(q.TurnsTransform);
            particleEffect.Play();

            DOSlerpPosition_World(particleEffect.transform, transform.position, 0.2f, () =>
            {
                PlayWinFlySecond(q);
            });
        }

        /// <summary>
        /// Starts the slerp coroutine on this component. The callback runs only if this object
        /// stays active until the move ends.
        /// </summary>
        public void DOSlerpPosition_World(Transform target, Vector3 targetPos, float duration, Action callback)
        {
            StartCoroutine(_DOSlerpPosition_World(target, targetPos, duration, callback));
        }

        /// <summary>
        /// Moves a transform in world space along Vector3.Slerp. Slerp treats both points as
        /// vectors from the world origin, so the path bends around the origin instead of running
        /// straight.
        /// </summary>
        private IEnumerator _DOSlerpPosition_World(Transform target, Vector3 targetPos, float duration, Action callback)
        {
            // Time is split into 100 nominal steps. For example, a duration of 0.2 gives waits of
            // 0.002 s and a base increment of 0.01.
            float maxSteps = 100;
            float stepSize = 1 / maxSteps;
            float durSize = duration / maxSteps;
            float currentstep = 0;
            float startTime = Time.time;
            Vector3 startPos = target.position;

            while (currentstep <= 1)
            {
                // The increment works out to stepSize × elapsed ÷ durSize, so progress follows
                // real time whatever the frame rate. On the first pass the elapsed time is 0 and
                // the increment is 0. With durSize 0.002 and a 0.016 s frame, progress grows by
                // 0.08.
                currentstep += stepSize + ((Time.time - startTime - durSize) / durSize * stepSize);
                // Slerp clamps t to [0,1], so the last pass, where progress is already above 1,
                // puts the transform exactly on targetPos.
                target.position = Vector3.Slerp(startPos, targetPos, currentstep);
                startTime = Time.time;
                yield return new WaitForSeconds(durSize);
            }

            // Waits one more yield before the callback, so the final position has been applied
            // first.
            yield return new WaitForSeconds(0);
            callback();
        }

        /// <summary>
        /// The overload for win actions: it spawns the boom on this gem, then completes. If the
        /// effect component is missing it logs and returns without completing.
        /// </summary>
        void PlayWinFlySecond(EcWinFly q)
        {
            var particleEffect = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(q.ParticleEffectBoom).GetComponent<ParticlesFromPool>();

            if (particleEffect == null)
            {
                Debug.LogError("ERORR NOT FOUND ParticlesFromPool");
                return;
            }

            particleEffect.transform.SetAsParent(transform);
            particleEffect.Play();

            CompliteEcAction();
        }

        /// <summary>
        /// Flies a copy of the gem along the action's path to the cart and back. This gem stays
        /// blank until the copy returns, and SetView then restores it.
        /// </summary>
        public void PlayFlyToCart(EcCartFly q)
        {
            if(q.ParticleEffect == null) {
                Debug.LogError("EcScore on2 " + LogicGem);
                return;
            }
            
            Debug.Log(q.ParticleEffect);
            ReceptFlyGem pfp = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(q.ParticleEffect).GetComponent<ReceptFlyGem>();
            if(pfp == null) {
                Debug.LogError("ERORR NOT FOUND ReceptFlyGem");
                return;
            }
            pfp.View.spriteName = q.SpriteNameBefore;
            pfp.transform.SetAsParent(transform);
            // An empty name takes the default branch of SetNewSpriteName: fruits are hidden and
            // the flat sprite is left with no name.
            SetNewSpriteName(string.Empty);

            var mySequence = DOTween.Sequence();
            // A zero relative move acts as a TimeWait pause before the path starts.
            var tween3 = pfp.transform.DOLocalMove(new Vector3(0, 0, 0), q.TimeWait).SetRelative();
            mySequence.Append(tween3);
            // Overwrites the first path point with the copy's current local position, so the path
            // starts where the copy already is. The action's Path must therefore have at least one
            // element, and it is changed in place.
            q.Path[0] = pfp.transform.localPosition;
            // A 1.2 s CatmullRom path, during which the copy grows to 1.5. When the path ends, the
            // copy's sprite switches to SpriteNameAfter.
            var tween1 = pfp.transform.DOLocalPath(q.Path, 1.2f, PathType.CatmullRom, PathMode.Full3D).SetEase(Ease.Linear).OnComplete(() => {
                InCart(pfp, q.SpriteNameAfter);
            });
            mySequence.Append(tween1);
            mySequence.Join(pfp.transform.DOScale(new Vector3(1.5f, 1.5f, 0), 1.2f));
            // A second pause lasting 1.5 − TimeWait, so the two pauses always add up to 1.5 s. The
            // scale back to 1 is joined to this pause, and the return move to the gem follows it.
            var tween2 = pfp.transform.DOLocalMove(new Vector3(0, 0, 0), 1.5f - q.TimeWait).SetRelative();
            mySequence.Append(tween2);
            // The return target is this gem's world position when the sequence is built. For
            // example, with TimeWait 0.5 the whole trip takes 0.5 + 1.2 + 1.0 + 0.7 = 3.4 s.
            var tween4 = pfp.transform.DOMove(transform.position, 0.7f).SetEase(Ease.Linear);
            mySequence.Join(pfp.transform.DOScale(new Vector3(1.0f, 1.0f, 0), 0.7f));
            mySequence.Append(tween4);

            // Runs only at the very end, so the cart action completes only after the copy is back
            // on the gem.
            mySequence.OnComplete(() => { CompliteFlyCart(pfp); });
        }

        /// <summary>
        /// Called when the copy reaches the end of its path, so the swap to the "after" sprite
        /// happens while the copy is still out, before it flies back.
        /// </summary>
        void InCart(ReceptFlyGem ps, string newSpName)
        {
            ps.View.spriteName = newSpName;
        }

        /// <summary>
        /// Restores the sprite and timer from the logic gem, stops the copy and completes the
        /// action, in that order.
        /// </summary>
        void CompliteFlyCart(ReceptFlyGem ps)
        {
            SetView();
            ps.Stop();
            CompliteEcAction();
        }

        /// <summary>
        /// Sends a copy of the gem to its recipe slot in the main game window. The action completes
        /// at once, without waiting for the flight.
        /// </summary>
        void PlayEcRecipetFly(EcRecipetFly q)
        {
            if (q.ParticleEffect == null)
            {
                Debug.LogError("EcScore on2 " + LogicGem);
                return;
            }

            ReceptFlyGem pfp = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(q.ParticleEffect).GetComponent<ReceptFlyGem>();
            if (pfp == null)
            {
                Debug.LogError("ERORR NOT FOUND ReceptFlyGem");
                return;
            }
            pfp.View.spriteName = q.SpriteName;
            pfp.transform.SetAsParent(transform);
            // The window must be a UIWindowMainGame. Otherwise the method logs and returns without
            // completing, and the spawned copy is left running.
            SimpleWindow w = WindowManager.instance.GetWindowByName(WindowNames.MainGameView);
            if (!(w is UIWindowMainGame))
            {
                Debug.LogError("ERORR NOT FOUND " + WindowNames.MainGameView);
                return;
            }

            var mainm = w as UIWindowMainGame;
            var pos = mainm.GetPosRecipeItemBySpriteName(q.SpriteName, q.Player);
            // A zero vector from the window is treated as "slot not found".
            if (pos == Vector3.zero)
            {
                Debug.LogError("ERORR NOT FOUND Position sprite " + q.SpriteName);
                return;
            }

            var mySequence = DOTween.Sequence();

            // Flight time is distance × RecipeFlyTime ÷ jumpFlyingSpeed. For example, a distance
            // of 4 with 0.1 and 2 gives 0.2 s.
            float timeToFly =  Vector3.Distance(pfp.transform.position, pos) * BoardVisualController.Instance.RecipeFlyTime   * (1/BoardVisualController.Instance.jumpFlyingSpeed);

            var minTime = timeToFly;

            // A negative base time is clamped to 0 for the lower bound, while the upper bound
            // still adds jumpFlyingTimeRange.
            if (minTime < 0)
            {
                minTime = 0;
            }
            var maxTime = timeToFly + BoardVisualController.Instance.jumpFlyingTimeRange;

            // With the numbers above and a range of 0.1, the time is a random value between 0.2
            // and 0.3 s.
            timeToFly = UnityEngine.Random.Range(minTime, maxTime);

            // The pop-up phase lasts startScaleTime plus a random extra delay of up to
            // startMaxDelayScaleTime, so gems that are collected together take off at different
            // times.
            float startScaleTime = BoardVisualController.Instance.startScaleTime + UnityEngine.Random.Range(0f, BoardVisualController.Instance.startMaxDelayScaleTime);


            Vector3 randomSpin = new Vector3(pfp.transform.eulerAngles.x, pfp.transform.eulerAngles.y, pfp.transform.eulerAngles.z + UnityEngine.Random.Range(BoardVisualController.Instance.MinGemRotation, BoardVisualController.Instance.MaxGemRotation));

            // A world point with random x in ±0.4 and y 0.376, where the copy goes before heading
            // to the slot.
            Vector3 calculatedPos = new Vector3(UnityEngine.Random.Range(-0.4f, 0.4f), 0.376f, 0);

            // Two chained slerps. When the second ends, the copy is stopped, the window records
            // the landing for the player, and this gem's visuals are reset.
            DOSlerpPosition_World(pfp.transform, calculatedPos, startScaleTime,() =>
            {
                DOSlerpPosition_World(pfp.transform, pos, timeToFly, () =>
                {
                    EndPlayEcRecipetFly(pfp, mainm, q.SpriteName, q.Player);
                    SetDefaultState();
                });
            });


            // This scale and rotation sequence runs alongside the slerps. The scale goes to
            // startScaleValue during the pop-up, then to its reciprocal during the flight: a value
            // of 2 gives 2, then 0.5.
            mySequence.Append(pfp.transform.DOScale(BoardVisualController.Instance.startScaleValue, startScaleTime));
            mySequence.Join(pfp.transform.DORotate(randomSpin/2, startScaleTime));

            mySequence.Append(pfp.transform.DOScale(1/BoardVisualController.Instance.startScaleValue, timeToFly));

            mySequence.Join(pfp.transform.DORotate(randomSpin, timeToFly));
            // The action completes right away, so the board goes on while the copy is in flight.
            CompliteEcAction();


        }

        /// <summary>
        /// Ends the flight: stops the copy, then tells the main window which sprite landed for
        /// which player.
        /// </summary>
        void EndPlayEcRecipetFly(ReceptFlyGem rfg, UIWindowMainGame mainm, string spriteName, Players p)
        {
           
            rfg.Stop();
            mainm.LandingGem(spriteName, p);
        }

        /// <summary>
        /// Adds the action's score to the running total and shows a floating label. The action
        /// completes right away, and the label stops itself when its sequence ends.
        /// </summary>
        void PlayEcScore(EcScore q)
        {
            if (q.ParticleEffect == null)
            {
                Debug.LogError("EcScore on2 " + LogicGem);
                return;
            }
            ScoreLabel pfp = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(q.ParticleEffect).GetComponent<ScoreLabel>();
            if (pfp == null)
            {
                Debug.LogError("ERORR NOT FOUND ScoreLabel");
                return;
            }
            pfp.transform.SetAsParent(transform);

            // The score is added as soon as the action plays, not when the label animation
            // finishes.
            BoardVisualController.Instance.CurrentScore += q.Score;
            pfp.Score.text = q.Score.ToString();

            // ColorId indexes GemScoreColors directly, so it must be within that list's bounds.
            pfp.Score.color = BoardVisualController.Instance.GemScoreColors[q.ColorId];
            pfp.Score.alpha = 1;
            
            var mySequence = DOTween.Sequence();

            pfp.transform.localScale = new Vector3(0, 0, 0);
            // The label jumps left or right with equal chance by GemScoreOffset_X, with a random
            // vertical offset within ±GemScoreOffset_Y.
            float magicX = 1;
            float magicY = UnityEngine.Random.Range(-1 * BoardVisualController.Instance.GemScoreOffset_Y, BoardVisualController.Instance.GemScoreOffset_Y);
            if(UnityEngine.Random.Range(0,2) == 0) {
                magicX = -1;
            }

            // The label grows from zero scale to the maximum while jumping, then shrinks to the
            // minimum.
            mySequence.Append(pfp.transform.DOScale(BoardVisualController.Instance.GemScoreScaleMax, BoardVisualController.Instance.GemScoreScaleTimeToMax));
            mySequence.Join(pfp.transform.DOJump(new Vector3(pfp.transform.position.x + magicX * BoardVisualController.Instance.GemScoreOffset_X, pfp.transform.position.y + magicY, pfp.transform.position.z), BoardVisualController.Instance.GemScoreOffsetPowerY, 1, BoardVisualController.Instance.GemScoreScaleTimeToMax));
            // The rise and fade targets below are worked out from the label's position at build
            // time, not from where the jump leaves it.
            mySequence.Append(pfp.transform.DOScale(BoardVisualController.Instance.GemScoreScaleMin, BoardVisualController.Instance.GemScoreScaleTimeToMin));
            
            // The label stays on screen for GemScoreScaleTimeOnScreen while a rise is joined to
            // that interval.
            mySequence.AppendInterval(BoardVisualController.Instance.GemScoreScaleTimeOnScreen);
            mySequence.Join(pfp.transform.DOMove(new Vector3(pfp.transform.position.x , pfp.transform.position.y + BoardVisualController.Instance.GemScoreOffset_Y_dissapear *BoardVisualController.Instance.GemScoreScaleTimeOnScreen * 
                (BoardVisualController.Instance.GemScoreScaleTimeOnDissapear + BoardVisualController.Instance.GemScoreScaleTimeOnScreen), pfp.transform.position.z), BoardVisualController.Instance.GemScoreScaleTimeOnScreen));
            // The alpha fades to 0 while the label drifts up by GemScoreOffset_Y_dissapear.
            mySequence.Append(DOTween.To(() => pfp.Score.alpha, x => pfp.Score.alpha = x, 0, BoardVisualController.Instance.GemScoreScaleTimeOnDissapear));
            mySequence.Join(pfp.transform.DOMove(new Vector3(pfp.transform.position.x , pfp.transform.position.y + BoardVisualController.Instance.GemScoreOffset_Y_dissapear, pfp.transform.position.z), BoardVisualController.Instance.GemScoreScaleTimeOnDissapear));

            CompliteEcAction();
            mySequence.OnComplete(pfp.Stop);
        }

        /// <summary>
        /// Spawns one moving particle per line direction. CreatePs skips directions set to
        /// Vector3.zero, so only the configured lines appear. The action completes at once.
        /// </summary>
        void PlayEcActionParticleLine(EcActionParticleLine q)
        {
            CreatePs(q.Pool.ToString(), q.ParticleEffect, q.EndTop, q.ColorId);
            CreatePs(q.Pool.ToString(), q.ParticleEffect, q.EndBottom, q.ColorId);
            CreatePs(q.Pool.ToString(), q.ParticleEffect, q.EndRight, q.ColorId);
            CreatePs(q.Pool.ToString(), q.ParticleEffect, q.EndLeft, q.ColorId);
            CreatePs(q.Pool.ToString(), q.ParticleEffect, q.EndLt, q.ColorId);
            CreatePs(q.Pool.ToString(), q.ParticleEffect, q.EndLb, q.ColorId);
            CreatePs(q.Pool.ToString(), q.ParticleEffect, q.EndRt, q.ColorId);
            CreatePs(q.Pool.ToString(), q.ParticleEffect, q.EndRb, q.ColorId);
            CompliteEcAction();
        }

        /// <summary>
        /// Spawns from the named pool and sets the colour and target on ParticlesWithMove before
        /// Play. A zero target means "no line" and spawns nothing.
        /// </summary>
        void CreatePs(string pName, Transform t, Vector3 toPos, int colorId)
        {
            if (toPos == Vector3.zero)
            {
                return;
            }
            var particleEffect = PoolManager.Pools[pName].Spawn(t);
            ParticlesWithMove pwm = particleEffect.GetComponent<ParticlesWithMove>();
            if (pwm == null)
            {
                Debug.LogError("ERORR NOT FOUND ParticlesFromPool");
                return;
            }
            pwm.ColorId = colorId;
            pwm.ToPosVector3 = toPos;
            pwm.transform.SetAsParent(transform);
            pwm.Play();
        }

        /// <summary>
        /// Spawns a one-shot effect from the action's pool, plays it on this gem and completes
        /// without waiting for it.
        /// </summary>
        void PlayEcActionParticleBase(EcActionParticleBase q)
        {
            var particleEffect = PoolManager.Pools[q.Pool.ToString()].Spawn(q.ParticleEffect).GetComponent<ParticlesFromPool>();
            if (particleEffect == null)
            {
                Debug.LogError("ERORR NOT FOUND ParticlesFromPool");
                return;
            }
            particleEffect.transform.SetAsParent(transform);
            particleEffect.Play();
            CompliteEcAction();
        }

        /// <summary>
        /// Moves or scales the gem for an action. The branch depends on the action's flags, checked
        /// in this order: first swap, second swap, multicolor, falling, drop-down, plain.
        /// </summary>
        void PlayEcActionTweenMover(EcActionTweenMover q)
        {
            // Durations under 0.01 s are applied at once. The position change is added, the scale
            // is set outright, and completion happens synchronously.
            if (Math.Abs(q.TweenDuration) < 0.01f)
            {
                transform.localPosition += q.TweenChangePos;
                transform.localScale = q.TweenChangeScale;

                CompliteEcAction();
                return;
            }
            var mySequence = DOTween.Sequence();
            // Sideways offset of the swap arc. The first gem bends one way and the second the
            // other way, so the two pass without overlapping.
            float ofset = BoardVisualController.Instance.GemSwapOffset;
            if (q.isFirstSwap)
            {
                // The swap speed multiplier shortens the duration. For example, 0.3 s with a
                // multiplier of 1.5 gives 0.2 s, split into two halves of 0.1 s.
                var tDuration = q.TweenDuration*1/BoardVisualController.Instance.GemSwapSpeedMultiplier;
                // Both scale tweens are made up front. The first joins the opening half and the
                // second is appended as the start of the closing half.
                var creatorGemScale = transform.DOScale(BoardVisualController.Instance.GemSwapScale, tDuration/2);
                var creatorGemScaleOld = transform.DOScale(1, tDuration/2);

                Vector3 rotateLeft = new Vector3(0,0,BoardVisualController.Instance.GemSwapRotation);
                Vector3 baseRot = new Vector3(0,0,0);

                mySequence.Join(creatorGemScale);
                mySequence.Join(transform.DORotate(rotateLeft, tDuration/2));
                // A horizontal swap's midpoint is half the x change plus the y offset. With a
                // change of 100 and an offset of 20, the midpoint is (x+50, y+20).
                if (q.isHorizontalSwap)
                {

                    // The arc midpoint is reached in the first half while scaling up and rotating.
                    // The exact final cell is reached in the second half.
                    Vector3 newPos = new Vector3(transform.localPosition.x + q.TweenChangePos.x / 2,
                    transform.localPosition.y + q.TweenChangePos.y + ofset,
                    transform.localPosition.z + q.TweenChangePos.z);
                    Vector3 posActual = new Vector3(transform.localPosition.x + q.TweenChangePos.x,
                    transform.localPosition.y + q.TweenChangePos.y, transform.localPosition.z + q.TweenChangePos.z);
                    
                    mySequence.Join(transform.DOLocalMove(newPos, tDuration / 2));
                    // Append starts the second half after the first has ended. The moves and
                    // rotation joined after it run during that second half.
                    mySequence.Append(creatorGemScaleOld);
                    mySequence.Join(transform.DOLocalMove(posActual, tDuration / 2));
                } else
                {
                    Vector3 newPos = new Vector3(transform.localPosition.x + q.TweenChangePos.x + ofset,
                    transform.localPosition.y + q.TweenChangePos.y/ 2,
                    transform.localPosition.z + q.TweenChangePos.z);
                    Vector3 posActual = new Vector3(transform.localPosition.x + q.TweenChangePos.x,
                    transform.localPosition.y + q.TweenChangePos.y, transform.localPosition.z + q.TweenChangePos.z);
                    mySequence.Join(transform.DOLocalMove(newPos, tDuration / 2));
                    mySequence.Append(creatorGemScaleOld);
                    mySequence.Join(transform.DOLocalMove(posActual, tDuration / 2));
                }
                // The rotation back to zero is joined to the second half, so the gem lands
                // upright.
                mySequence.Join(transform.DORotate(baseRot, tDuration/2));
                
            }
            else if (q.isSecondSwap)
            {
                // The same timing as the first gem, with the rotation sign and the arc offset
                // reversed.
                var tDuration = q.TweenDuration * 1 / BoardVisualController.Instance.GemSwapSpeedMultiplier;
                var creatorGemScale = transform.DOScale(BoardVisualController.Instance.GemSwapScale, tDuration / 2);
                var creatorGemScaleOld = transform.DOScale(1, tDuration / 2);


                Vector3 rotateRight = new Vector3(0, 0, -BoardVisualController.Instance.GemSwapRotation);
                Vector3 baseRot = new Vector3(0, 0, 0);

                mySequence.Join(creatorGemScale);
                mySequence.Join(transform.DORotate(rotateRight, tDuration / 2));

                if (q.isHorizontalSwap)
                {

                    // Subtracting the offset bends this gem's arc to the opposite side of the
                    // first gem's.
                    Vector3 newPos = new Vector3(transform.localPosition.x + q.TweenChangePos.x / 2,
                    transform.localPosition.y + q.TweenChangePos.y - ofset,
                        transform.localPosition.z + q.TweenChangePos.z);
                    Vector3 posActual = new Vector3(transform.localPosition.x + q.TweenChangePos.x,
                        transform.localPosition.y + q.TweenChangePos.y, 
                        transform.localPosition.z + q.TweenChangePos.z);

                    mySequence.Join(transform.DOLocalMove(newPos, tDuration / 2));
                    mySequence.Append(creatorGemScaleOld);
                    mySequence.Join(transform.DOLocalMove(posActual, tDuration / 2));

                }
                else
                {
                    // For a vertical swap, the offset is applied on x and the midpoint is half of
                    // the y change.
                    Vector3 newPos = new Vector3(transform.localPosition.x + q.TweenChangePos.x  - ofset,
                        transform.localPosition.y + q.TweenChangePos.y / 2,
                        transform.localPosition.z + q.TweenChangePos.z);
                    Vector3 posActual = new Vector3(transform.localPosition.x + q.TweenChangePos.x,
                        transform.localPosition.y + q.TweenChangePos.y,
                        transform.localPosition.z + q.TweenChangePos.z);
                    mySequence.Join(transform.DOLocalMove(newPos, tDuration / 2));
                    mySequence.Append(creatorGemScaleOld);
                    mySequence.Join(transform.DOLocalMove(posActual, tDuration / 2));
                }
                mySequence.Join(transform.DORotate(baseRot, tDuration / 2));

            }
            else if (q.isMulticolor)
            {
                Debug.Log("MULTICOLOR ANIM");
                // The target is absolute unless IsRealative is set. In that case TweenChangePos is
                // added to the current position.
                Tweener tempTween = transform.DOLocalMove(q.TweenChangePos, q.TweenDuration);
                if(q.IsRealative)
                    tempTween.SetRelative();
                mySequence.Append(tempTween);
                Tweener tempTweenScale = transform.DOScale(q.TweenChangeScale, q.TweenDuration);
                mySequence.Join(tempTweenScale);
            }
            else if (q.isFalling)
            {                
                // The falling target is current position + change, worked out by hand instead of
                // with SetRelative.
                var newPos = new Vector3(transform.localPosition.x + q.TweenChangePos.x,
                    transform.localPosition.y + q.TweenChangePos.y, transform.localPosition.z + q.TweenChangePos.z);
                mySequence.Append(transform.DOLocalMove(newPos, q.TweenDuration));
            }
            else
            {
                // Destroys a plain gem: a pooled copy with the base colour sprite jumps away, and
                // this gem is snapped to TweenChangeScale.
                if (q.mustBeDroppedDown)
                {
                    ReceptFlyGem pfp = PoolManager.Pools[PoolNames.Effects.ToString()].Spawn(BoardVisualController.Instance.FlyGemEffect).GetComponent<ReceptFlyGem>();
                    if (pfp == null)
                    {
                        Debug.LogError("ERORR NOT FOUND ReceptFlyGem");
                        return;
                    }

                    // Normalises the sprite to its base colour. The first "ColorN" found for N
                    // from 1 to 6 becomes "ColorN_Base", and i = 999 ends the search. A name
                    // containing no such text is kept as it is.
                    string spName = SpriteView.spriteName;
                    for (int i = 1; i <= 6; i++)
                    {
                        var str = "Color" + i.ToString();
                        
                        if(spName.Contains(str))
                        {
                            spName = str + "_Base";
                            i = 999;
                        }
                    }
                    pfp.View.spriteName = spName;
                    pfp.transform.SetAsParent(transform);

                    // Same random jump as the colour change, but the spin and scale run over the
                    // full TweenDuration.
                    var newGemPos = new Vector3(UnityEngine.Random.Range(-BoardVisualController.Instance.DestroySimpleGemOffsetX, BoardVisualController.Instance.DestroySimpleGemOffsetX), BoardVisualController.Instance.DestroySimpleGemOffsetY, pfp.transform.position.z);
                    float y = 1.0f + pfp.transform.position.y + 0.25f;
                    var destroySimpleGemTween = pfp.transform.DOJump(newGemPos, y, 1, q.TweenDuration);                                                    
                                                   
                    mySequence.Append(destroySimpleGemTween);
                    mySequence.Join(pfp.transform.DORotate(new Vector3(0, 0, UnityEngine.Random.Range(BoardVisualController.Instance.MinGemRotation, BoardVisualController.Instance.MaxGemRotation)), q.TweenDuration));
                    mySequence.Join(pfp.transform.DOScale(BoardVisualController.Instance.DestroySimpleGemScaleTo, q.TweenDuration));

                    mySequence.OnComplete(()=> {
                        pfp.Stop();
                    });

                    // Completion follows a zero-length scale of the gem, so the queue goes on
                    // without waiting for the flying copy.
                    Sequence osc = DOTween.Sequence();

                    osc.Append(transform.DOScale(q.TweenChangeScale, 0));
                    osc.OnComplete(CompliteMoveTween);
                    // Returns early so the shared OnComplete at the end is not attached to the
                    // copy's sequence as well.
                    return;
                }
                
                else
                {
                    // The default move: absolute, or relative when IsRealative is set, together
                    // with a scale over the same duration.
                    Tweener tempTween = transform.DOLocalMove(q.TweenChangePos, q.TweenDuration);
                    if (q.IsRealative)
                        tempTween.SetRelative();
                    mySequence.Append(tempTween);
                    Tweener tempTweenScale = transform.DOScale(q.TweenChangeScale, q.TweenDuration);
                    mySequence.Join(tempTweenScale);
                }
            }

            // Every branch that has not returned completes through CompliteMoveTween when its
            // sequence ends.
            mySequence.OnComplete(CompliteMoveTween);
        }

        /// <summary>
        /// Empty: reaching the end of this object's queue needs no extra step for a gem.
        /// </summary>
        protected override void OnEndOFActionQueue()
        {
        }

        /// <summary>
        /// Empty: the end of all gems' queues needs no extra step for a gem.
        /// </summary>
        public override void OnEndOfAllGemsActionsQueue()
        {
        }

        /// <summary>
        /// Empty: no per-action step after CompliteEcAction is needed here.
        /// </summary>
        protected override void OnCompliteEcAction()
        {
           
        }

        /// <summary>
        /// Sets the gem's own scale back to 1.
        /// </summary>
        public void ToDefaultVisual()
        {
            // The scale is logged before and after the reset, but only for the gem at X = 2, Y =
            // 5.
            if (LogicGem.X == 2 && LogicGem.Y == 5) {
                Debug.Log(LogicGem);
                Debug.Log(gameObject.transform.localScale);
            }

            gameObject.transform.localScale = new Vector3(1f, 1f, 1f);

            if (LogicGem.X == 2 && LogicGem.Y == 5) {
                Debug.Log(gameObject.transform.localScale);
            }
        }


        /// <summary>
        /// Refreshes the timer label from LogicGem.Timer and completes.
        /// </summary>
        void PlayEcTurnsLive(EcTimerBombTurns ecTimerBombActionBase)
        {
            SetLiveTurnsView();
            CompliteEcAction();
        }

        /// <summary>
        /// Squash on landing: the gem scales to completeFallingXScale × completeFallingYScale in
        /// half of completeFallingDuration, then back to 1 in the other half.
        /// </summary>
        protected void MakeFallCompleteAnim()
        {
            var mySequence = DOTween.Sequence();

            float halfTime = BoardVisualController.Instance.completeFallingDuration / 2;
            Vector3 scaleVector = new Vector3(
                BoardVisualController.Instance.completeFallingXScale,
                BoardVisualController.Instance.completeFallingYScale,
                1);

            mySequence.Append(transform.DOScale(scaleVector, halfTime));
            mySequence.Append(transform.DOScale(new Vector3(1f,1f,1f), halfTime));
        }

        /// <summary>
        /// Shared completion for move tweens. A sprite animation started by PlaySpriteAnimator is
        /// asked to stop when its current loop ends, and then the action completes.
        /// </summary>
        protected void CompliteMoveTween()
        {
            if (_spriteAnimatorIsPlaying)
            {
                SpriteAnimation.StopOnEndLoop();
            }
            CompliteEcAction();
        }
        /// <summary>
        /// Prefix of the last sprite animation, used as the name StopSpAnima writes back. It stays
        /// null until PlaySpriteAnimator has run.
        /// </summary>
        string _ecs;
        /// <summary>
        /// Disables the frame animator and clears the playing flag. SetNewSpriteName calls it first
        /// and then overwrites the name it sets.
        /// </summary>
        void StopSpAnima()
        {
            SpriteView.spriteName = _ecs;
            SpriteAnimation.enabled = false;
            _spriteAnimatorIsPlaying = false;
        }

        /// <summary>
        /// Waits PauseTime seconds, then completes. The coroutine stops without completing if this
        /// object is disabled.
        /// </summary>
        IEnumerator PlayEcActionPause(EcPause q)
        {
            yield return new WaitForSeconds(q.PauseTime);
            CompliteEcAction();
        }

        /// <summary>
        /// Starts a looping frame animation with the action's prefix and fps and completes at once.
        /// The animation keeps playing until a move tween ends or a sprite change calls
        /// StopSpAnima.
        /// </summary>
        void PlaySpriteAnimator(EcSpriteAnimation ec)
        {
            SpriteAnimation.enabled = true;
            SpriteAnimation.FramesPerSecond = ec.Fps;
            // The prefix is stored so StopSpAnima can write it back as the sprite name.
            _ecs = ec.SpriteNamePrefix;            
            SpriteAnimation.NamePrefix = ec.SpriteNamePrefix;            
            _spriteAnimatorIsPlaying = true;

            SpriteAnimation.Play();
            CompliteEcAction();
        }
    }

}
