using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Match3;
using Assets.Scripts.Match3.UI;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// The tutorials: the prefabs that TutorLoader (Game) and TutorLoaderMenu (MainMenu) load by
    /// path, and the loaders with their lists. A tutorial prefab carries its controller and one
    /// object per stage: the stage's description (a localized label) and its masks, which snap
    /// onto what the stage points at (TutorMaskTransform); both stay hidden until the stage shows.
    /// - Level 1 (tutor 1): two taught swaps on the board the level's seed gives, three in a row,
    ///   then four in a row.
    /// - Level 3 (tutor 2): the shovel is granted, its button unlocked, and the tutorial waits for
    ///   the shovel's use on a piece.
    /// - Map, level 4's select (menu tutor 1): the first booster slot, then Play.
    /// </summary>
    public static class TutorialPrefabs
    {
        public const string FirstMoves = "Tutorials/TutorFirstMoves";
        public const string Shovel = "Tutorials/TutorSkillShovel";
        public const string MenuBooster = "Tutorials/TutorMenuBooster";

        private const string Gems = "UI Root/Board/Gems/GridGems/Gem_";
        private const string SkillRow = "UI Root/WINDOW MainGameView Group 1/Skills/";
        private const string LevelSelect = "UI Root/Popups/WINDOW LevelSelect Group 2/";

        public static void Register()
        {
            Resources.PrefabBuilders[FirstMoves] = FirstMovesPrefab;
            Resources.PrefabBuilders[Shovel] = ShovelPrefab;
            Resources.PrefabBuilders[MenuBooster] = MenuBoosterPrefab;
        }

        /// <summary>
        /// The Game scene's part, under the UI root once the GameLoader is awake (TutorLoader reads
        /// the loaded level in its Awake) and before the skill buttons wake: each skill button gets
        /// the switch that a tutorial's broadcast unlocks it by, and the loader is woken.
        /// </summary>
        public static void GameComponents(Transform root)
        {
            foreach (var skill in root.GetComponentsInChildren<UIEcButtonSkill>(true))
                Build.Add<UIEcButtonTutorialEnabler>(skill.gameObject, e =>
                {
                    e.SkillId = skill.SkillId;
                    e.BusterName = Busters.Lock;
                    e.ButtonBase = skill.GetComponent<UIEcButtonBase>();
                    e.Unlockplbl = false;
                });
            var go = Build.Obj("TutorLoader", root);
            go.SetActive(false);
            Build.Add<TutorLoader>(go, l => l.TutorList = new List<TutorLoader.TutorItem>
            {
                new TutorLoader.TutorItem { LevelNumBer = 1, TutorId = 1, ResourcesPath = FirstMoves },
                new TutorLoader.TutorItem { LevelNumBer = 3, TutorId = 2, ResourcesPath = Shovel }
            });
            go.SetActive(true);
        }

        /// <summary>
        /// The MainMenu scene's part, under the UI root after the popups are built: the level
        /// select's booster slots get the lock that a tutorial's broadcast lifts for its booster,
        /// its Play button the switch that the booster's pick unlocks, and the menu's loader.
        /// </summary>
        public static void MenuComponents(Transform root)
        {
            var select = root.GetComponentsInChildren<UIWindowLevelSelect>(true).First();
            foreach (var slot in select.BustersIcons)
                Build.Add<UIBusterLock>(slot.gameObject, l =>
                {
                    l.BusIcon = slot;
                    l.ButtonBase = slot.BonusBgUnLock.GetComponent<UIEcButtonBase>();
                });
            var play = select.transform.Find("ButtonPlay");
            Build.Add<UIEcButtonTutorialEnabler>(play.gameObject, e =>
            {
                e.SkillId = Skills.None;
                e.BusterName = Busters.Lock;
                e.ButtonBase = play.GetComponent<UIEcButtonBase>();
            });
            var go = Build.Obj("TutorLoaderMenu", root);
            go.SetActive(false);
            Build.Add<TutorLoaderMenu>(go, l => l.TutorList = new List<TutorLoaderMenu.TutorItem>
            {
                new TutorLoaderMenu.TutorItem { LevelNumBer = 4, TutorId = 1, ResourcesPath = MenuBooster }
            });
            go.SetActive(true);
        }

        private static GameObject FirstMovesPrefab()
        {
            return Build.Prefab("TutorFirstMoves", p => Build.Add<TutorIngameGameCollect>(p, t =>
            {
                t.IdTutor = 1;
                t.StageTutors = new List<TutorIngameGameCollect.GameCollectTutor>
                {
                    // Level 1's board from its seed: the goal's colour lines up three in the
                    // bottom row, then four in the top row.
                    MoveStage(p.transform, 1, 0, new[] { 4, 2 }, new[] { 5, 2 }, false),
                    MoveStage(p.transform, 1, 1, new[] { 0, 3 }, new[] { 1, 3 }, true)
                };
            }));
        }

        private static TutorIngameGameCollect.GameCollectTutor MoveStage(Transform prefab, int tutor, int stage, int[] gem1, int[] gem2, bool unlock)
        {
            var root = Build.Obj("Stage" + stage, prefab);
            return new TutorIngameGameCollect.GameCollectTutor
            {
                DescriptionGameObject = Description(root.transform, "TutorDesc_" + tutor + "_" + stage),
                ViewMaskHolls = Masks(root.transform, Gems + gem1[0] + "_" + gem1[1], Gems + gem2[0] + "_" + gem2[1]),
                SwapMove = new MatchPoint { Gem1 = gem1, Gem2 = gem2 },
                UnlockAfterComplite = unlock
            };
        }

        private static GameObject ShovelPrefab()
        {
            return Build.Prefab("TutorSkillShovel", p => Build.Add<TutorIngameGameCollect>(p, t =>
            {
                t.IdTutor = 2;
                var grant = Build.Obj("Stage0", p.transform);
                Build.Add<TutorSkillController>(grant, s =>
                {
                    s.Tutor = 2;
                    s.Stage = 0;
                    s.SkillId = Skills.SLopata;
                    s.SkillCount = 2;
                });
                var use = Build.Obj("Stage1", p.transform);
                t.StageTutors = new List<TutorIngameGameCollect.GameCollectTutor>
                {
                    // The shovel's button: no swap is allowed while the tutorial waits for it.
                    new TutorIngameGameCollect.GameCollectTutor
                    {
                        DescriptionGameObject = Description(grant.transform, "TutorDesc_2_0"),
                        ViewMaskHolls = Masks(grant.transform, SkillRow + "Skill" + Skills.SLopata),
                        SwapMove = new MatchPoint()
                    },
                    // Any piece: the tutorial ends with the shovel's use.
                    new TutorIngameGameCollect.GameCollectTutor
                    {
                        DescriptionGameObject = Description(use.transform, "TutorDesc_2_1"),
                        SwapMove = new MatchPoint()
                    }
                };
            }));
        }

        private static GameObject MenuBoosterPrefab()
        {
            return Build.Prefab("TutorMenuBooster", p => Build.Add<TutorInMenuCollect>(p, t =>
            {
                t.IdTutor = 1;
                t._TutorBusterController = Build.Child<TutorBusterController>(p.transform, "BusterController");
                t._TutorBusterController.BusterId = Busters.BBum;
                var pick = Build.Obj("Stage0", p.transform);
                var play = Build.Obj("Stage1", p.transform);
                t.StageTutors = new List<TutorInMenuCollect.GameCollectTutor>
                {
                    // Level 4's first slot holds the bomb booster.
                    new TutorInMenuCollect.GameCollectTutor
                    {
                        DescriptionGameObject = Description(pick.transform, "TutorMenuDesc_1_0"),
                        ViewMaskHolls = Masks(pick.transform, LevelSelect + "Boosters/Booster0")
                    },
                    new TutorInMenuCollect.GameCollectTutor
                    {
                        DescriptionGameObject = Description(play.transform, "TutorMenuDesc_1_1"),
                        ViewMaskHolls = Masks(play.transform, LevelSelect + "ButtonPlay"),
                        UnlockAfterComplite = true
                    }
                };
            }));
        }

        /// <summary>A stage's text: a label that takes its term's translation, hidden until the stage shows.</summary>
        private static GameObject Description(Transform stage, string term)
        {
            var go = Build.Obj("Description", stage);
            go.AddComponent<UILabel>();
            go.AddComponent<I2.Loc.Localize>().mTerm = term;
            go.SetActive(false);
            return go;
        }

        /// <summary>A stage's masks, one a target path: each snaps onto its target when first shown.</summary>
        private static GameObject Masks(Transform stage, params string[] targets)
        {
            var go = Build.Obj("Masks", stage);
            for (int i = 0; i < targets.Length; i++)
            {
                var mask = Build.Obj("Mask" + i, go.transform);
                mask.AddComponent<UISprite>().spriteName = "TutorMask";
                mask.AddComponent<TutorMaskTransform>().GOName = targets[i];
            }
            go.SetActive(false);
            return go;
        }
    }
}
