/*
 * Builds and refreshes one chapter of the level map. It places one level icon per spawn position,
 * numbered from StartN, with AI and hard flags from the game config, and adds the chapter
 * background, the meta games and friends' avatars. OnEnable subscribes to Messenger events and
 * calls CreateView, and Recreate points the same object at another chapter or only clears it.
 * StickerSet is the shared refresh: it puts the profile sticker on the first selected icon and
 * plays the unlock effect once per newly viewed level. The unlock, skin and profile events all
 * rerun it, and level progress is read from and written to Eprefs keys.
 */
using Assets.Scripts.Match3;
using SelriRex;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Scripts.Match3
{
    public class UIWindowChapter : MonoBehaviour
    {
        #region Custom CHAPTERS file

        public int ChapterId;
        /// <summary>
        /// The icon at spawn position pos shows level StartN + pos, so with StartN 21 the third
        /// icon is level 23.
        /// </summary>
        public int StartN;

        private int _selectedSkin;

        public GameObject StickerObject;
        public UISprite StickerSprite;
        public UITexture ChapterBgSprite;
        public GameObject PrefabLevel;

        public GameObject LevelUnlockAnimation;
        public ParticleSystem UnlockAnimation;
        public ChapterConfigs ChapConf;
        public MetaGameController[] MetaGames;
        public StickerChapterItem[] Stickers;

        #endregion

        #region Editor Заполняемые поля

        /// <summary>
        /// Дефолтные позиции исользуемые для спавна
        /// </summary>
        public List<Transform> SpwanPositionsForLvls = new List<Transform>();

        /// <summary>
        /// Спиосок активных в данный момент уровней
        /// </summary>
        public List<LevelIcon> Levels = new List<LevelIcon>();

        public List<Transform> StickerPositions = new List<Transform>();

        #endregion

        /// <summary>
        /// Holds level indexes (level number minus one) that already show a friend's picture, so
        /// each level gets at most one picture per build; CreateView clears it along with the
        /// icons.
        /// </summary>
        private readonly List<int> _picIsSet = new List<int>();

        private void OnEnable()
        {
            Messenger.AddListener(GameEvents.NewLevelUnLock.ToString(), NewLevelUnLock);
            Messenger.AddListener<int, float>(GameEvents.LevelLoadedInChap.ToString(), DownloadSomeLevel);

            Messenger.AddListener(GameEvents.SkinChange.ToString(), ChangeMashaSkin);
            Messenger.AddListener(GameEvents.UpdateProfiles.ToString(), StickerSet);
            int[] names = new int[Levels.Count];
            for (int i = 0; i < Levels.Count; i++)
            {
                names[i] = i + StartN;
            }
            // Building here means each re-enable rebuilds every icon from the current StartN and
            // ChapterId.
            CreateView(false);
        }

        private void OnDisable()
        {
            // Removes the same four handlers, with the same type parameters, that OnEnable adds.
            Messenger.RemoveListener(GameEvents.NewLevelUnLock.ToString(), NewLevelUnLock);
            Messenger.RemoveListener(GameEvents.SkinChange.ToString(), ChangeMashaSkin);
            Messenger.RemoveListener<int, float>(GameEvents.LevelLoadedInChap.ToString(), DownloadSomeLevel);
            Messenger.RemoveListener(GameEvents.UpdateProfiles.ToString(), StickerSet);
        }

        /// <summary>
        /// Completes every meta game whose MetaTaskNumber equals number; if several match, all are
        /// completed, and if none match, nothing happens.
        /// </summary>
        public void ActivateMetaGameByNumber(int number)
        {
            foreach (var metaGame in MetaGames)
            {
                if (metaGame.MetaData.MetaTaskNumber == number)
                {
                    metaGame.CompleteMetaGame();
                }
            }
        }

        public void SetCollection()
        {
            foreach (var sticker in Stickers)
            {
                sticker.CheckAnimate();
            }
        }

        /// <summary>
        /// NewLevelUnLock and ChangeMashaSkin do nothing but rerun StickerSet, so the sticker
        /// follows the selected icon after either event.
        /// </summary>
        private void NewLevelUnLock()
        {
            StickerSet();
        }

        private void ChangeMashaSkin()
        {
            StickerSet();
        }

        /// <summary>
        /// Closes the LockChapter window only when three things hold: the event is for this
        /// chapter, LevelMaxReached is at least StartN, and progress has reached 1. For example,
        /// with StartN 21 and LevelMaxReached 20, the event is ignored even at progress 1.
        /// </summary>
        private void DownloadSomeLevel(int chap, float progress)
        {
            if (chap != ChapterId)
            {
                return;
            }
            if ((int) Eprefs.GetInt("LevelMaxReached", 0) < StartN)
            {
                return;
            }
            if (progress >= 1)
            {
                WindowManager.instance.CloseWindow(WindowNames.LockChapter);
            }
        }

        private void StickerSet()
        {
            // StickerPositions is indexed in step with Levels, so it needs at least Levels.Count
            // entries; positions after the first selected icon are not renamed in this call
            // because of the early return.
            for (var i = 0; i < Levels.Count; i++)
            {
                StickerPositions[i].name = "StickerPos_" + (StartN + i);
                if (Levels[i].GetIsSelect())
                {
                    StickerObject.transform.position = StickerPositions[i].position;
                    StickerObject.transform.rotation = StickerPositions[i].rotation;
                    ObscuredInt currentSticker =
                        Eprefs.GetInt(SK.CurrentChoosedStickerinProfile, -1);
                    // A stored -1 means no sticker has been chosen yet; integer Random.Range
                    // excludes its upper bound, so the choice is 0 to 19, and it is stored so
                    // later calls reuse it.
                    if ((int) currentSticker == -1)
                    {
                        int option = Random.Range(0, 20);
                        Eprefs.SetInt(SK.CurrentChoosedStickerinProfile, option);
                        StickerSprite.GetComponent<StickerIconController>()
                            .SetSticker((StickerType) ObscuredPrefs.GetInt(SK.CurrentChoosedStickerinProfile));
                    }
                    else
                    {
                        StickerSprite.GetComponent<StickerIconController>()
                            .SetSticker((StickerType) ObscuredPrefs.GetInt(SK.CurrentChoosedStickerinProfile));
                    }
                    Levels[i].ActivateScaleAnimation();
                    // The unlock effect plays only for a level above LevelMaxViewed, and storing
                    // that level afterwards makes it play once: with LevelMaxViewed 14 and the
                    // selected icon at 15, it plays and 15 is saved, and the next call compares 15
                    // < 15 and skips it.
                    if ((int) Eprefs.GetInt("LevelMaxViewed", 0) < Levels[i].LevelNumber)
                    {
                        LevelUnlockAnimation.transform.position = Levels[i].transform.position;
                        // Invoke looks PlayAnim up by this string, so renaming that method
                        // silently stops the effect.
                        Invoke("PlayAnim", 0.1f);
                        Eprefs.SetInt("LevelMaxViewed", Levels[i].LevelNumber);
                    }
                    NGUITools.SetActive(StickerObject.gameObject, true);
                    // Only the first selected icon gets the sticker.
                    return;
                }
            }
            // When no icon is selected, or Levels is empty after a destroy-only build, the sticker
            // is hidden.
            NGUITools.SetActive(StickerObject.gameObject, false);
        }

        /// <summary>
        /// If SocialCacheData or PicCacheDownloader is missing, RepeatLoad retries with depth + 1
        /// after waiting depth seconds: 1, 2, then 3 s. That makes four attempts over about six
        /// seconds before the depth == 3 check gives up.
        /// </summary>
        private void FriendPositionSet(int depth = 0)
        {
            if (SocialCacheData.Instance == null || PicCacheDownloader.Instance == null)
            {
                if (depth == 3)
                {
                    return;
                }
                StartCoroutine(RepeatLoad(depth + 1));
                return;
            }
           
            foreach (var friendsMaxLevel in SocialCacheData.Instance.FriendsMaxLevels)
            {
                // Friends whose reached level is not among this chapter's icons are skipped.
                LevelIcon icon = CheckExistLevel(friendsMaxLevel.Level);
                if (icon == null)
                {
                    continue;
                }
                int indexLvlPos = friendsMaxLevel.Level - 1;
                // The first friend listed for a level keeps the spot, and later friends on that
                // level are skipped.
                if (_picIsSet.Contains(indexLvlPos))
                {
                    continue;
                }
                
                Texture2D tex = null;
                    
                // For SocialId 3 the avatar key is the second element of NameAndPhotoByID's array;
                // any other id leaves tex null.
                if (friendsMaxLevel.SocialId == 3)
                {
                    string[] nameAndPhoto = FbController.Instance.NameAndPhotoByID(friendsMaxLevel.UserSocId);
                    if (nameAndPhoto != null)
                    {
                        tex = PicCacheDownloader.Instance.GetAvatarImage(nameAndPhoto[1]);
                    }
                }
                else if (friendsMaxLevel.SocialId == 2)
                {
                }
                // A level without a texture is not recorded in _picIsSet, so a later call can
                // still fill it.
                if (tex == null)
                {
                    continue;
                }
                icon.FriendPic.mainTexture = tex;
                NGUITools.SetActive(icon.FriendPic.gameObject, true);
                _picIsSet.Add(indexLvlPos);
            }
        }

        IEnumerator RepeatLoad(int depth)
        {
            yield return new WaitForSeconds(depth);
            FriendPositionSet(depth);
        }

        /// <summary>
        /// Linear search by LevelNumber; it returns null when the level is not in this chapter.
        /// </summary>
        private LevelIcon CheckExistLevel(int levelnumber)
        {
            foreach (var level in Levels)
            {
                if (levelnumber == level.LevelNumber)
                {
                    return level;
                }
            }
            return null;
        }

        private void SetSticker(bool enableStickerOnChapter)
        {
            if (!enableStickerOnChapter)
            {
                return; 
            }
        }

        private void PlayAnim()
        {
            UnlockAnimation.Play();
        }

        /// <summary>
        /// Создать вью, заполнить конфигурационными параметрами.
        /// </summary>
        private void CreateView(bool onlyDestroy)
        {
            // Every call destroys the children of each spawn position; with onlyDestroy nothing is
            // spawned, the background is left empty and the method returns before loading a
            // texture or friends' pictures.
            ConfigGame config = ConfigManager.GetConfig();
            // Levels is replaced on every call, and the new icons carry no friend's picture yet. When
            // only destroying, it stays empty and StickerSet hides the sticker.
            Levels = new List<LevelIcon>();
            _picIsSet.Clear();
            for (var pos = 0; pos < SpwanPositionsForLvls.Count; pos++)
            {
                Transform spawn = SpwanPositionsForLvls[pos];
                spawn.DestroyChildrens();
                if (onlyDestroy)
                {
                    continue;
                }
                GameObject go = PrefabLevel.InstantiateInParent(spawn);
                var icon = go.GetComponent<LevelIcon>();
                Levels.Add(icon);
                // With a positive repeat step, a level is flagged when it is at or after
                // StartAiLevelsRepeat and an exact multiple of the step beyond it: with start 10
                // and step 5, levels 10 and 15 are flagged and 12 is not; otherwise the explicit
                // AiLevels list decides.
                if (config.AiLevelsRepeatable > 0)
                {
                    icon.Flags.SetActive(StartN + pos >= config.StartAiLevelsRepeat &&
                                         (StartN + pos - config.StartAiLevelsRepeat)%config.AiLevelsRepeatable == 0);
                }
                else
                {
                    icon.Flags.SetActive(config.AiLevels.Contains(StartN + pos));
                }

                icon.ReCreate(StartN + pos);
                icon.SetHard(config.LevelIsHard(StartN + pos));
            }
            for (var i = 0; i < Levels.Count; i++)
            {
                Levels[i].UpdateView();
            }
            StickerSet();
            CheckProfileWindow();

            InitMetaGames();
            ChapterBgSprite.mainTexture = null;
            if (onlyDestroy)
            {
                return;
            }

            // For levels inside the main story count, the name ends in the chapter id, so
            // ChapterId 3 gives GameBGs/<quality prefix>3; chapters starting at or past that count
            // all use the "99" name.
            string nameFile = StoragePath.GameBGs + "/"
                + GameQualityController.QualityTexturePrefix
                + (StartN >= ConfigManager.GetConfig().LevelsMainStoryCount ? "99" : ChapterId.ToString());
            // Resources.Load returns null when nothing exists at the path, so a missing texture
            // leaves the background empty.
            Texture text = Resources.Load(nameFile, typeof (Texture)) as Texture;
            ChapterBgSprite.mainTexture = text;
            // The friends' pictures on their levels, once the social parts are there.
            FriendPositionSet();
        }

        private void InitMetaGames()
        {
            foreach (var metaGame in MetaGames)
            {
                metaGame.Init();
            }
        }

        private void CheckProfileWindow()
        {
            // Opens the profile window once: only when LevelMaxViewed is exactly 2 and the setup
            // flag is unset. The flag is saved before opening, so later calls skip it, and because
            // StickerSet runs first in CreateView, a value it just stored counts here.
            if (Eprefs.GetInt("LevelMaxViewed", 0) == 2 && !Eprefs.GetBool(SK.ProfileSettuped, false))
            {
                Eprefs.SetBool(SK.ProfileSettuped, true);
                WindowManager.instance.OpenWindow(WindowNames.ProfileWindow, false);
            }
        }

        /// <summary>
        /// Passing createView false runs CreateView(true), which stores the new ids but only clears
        /// icons and background.
        /// </summary>
        public void Recreate(int chapId, int startN, bool createView, ChapterConfigs conf)
        {
            ChapterId = chapId;
            StartN = startN;
            ChapConf = conf;
            CreateView(!createView);
        }
    }
}
