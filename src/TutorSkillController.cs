/*
 * Tutorial stage that unlocks a skill and hands out SkillCount of it once. ActivateStage
 * broadcasts SkillEnableForTutorial and then calls TakeSkills. TakeSkills grants the skill only if
 * the completion key for this tutorial and stage is still unset. It then logs an analytics event
 * and broadcasts ChangeSkillCount.
 */
using System.Collections.Generic;
using Assets.Scripts.Match3;
using CodeStage.AntiCheat.ObscuredTypes;

public class TutorSkillController : TutorSingleStage
{
    public Skills SkillId;
    public int SkillCount;

    public override void ActivateStage()
    {
        // Skills.None skips both the unlock broadcast and the reward.
        if (SkillId != Skills.None)
        {
            Messenger.Broadcast(GameEvents.SkillEnableForTutorial.ToString(), SkillId);

            TakeSkills();
        }
    }

    public void TakeSkills()
    {
        // The key is built as prefix + IdTutor + "_" + IdStage. For tutor 3 and stage 2 that is
        // prefix + "3_2". The default of -1 means the reward has not been given yet.
        ObscuredInt complete = Eprefs.GetInt(SK.TutorComplitePrefix + IdTutor + "_" + IdStage, -1);
        if (complete != -1)
            return;

        // The flag is written before the skill count is updated, so activating the stage again
        // gives no second reward.
        Eprefs.SetInt(SK.TutorComplitePrefix + IdTutor + "_" + IdStage, 1);

        Eprefs.UpdateInt("Skill_" + SkillId, SkillCount);

        AnalyticController.Instance.LogEvent(AnalyticEvents.GetSkillFromTutor.ToString(), new Dictionary<string, string>()
                                                                                          {
                                                                                              {SkillId.ToString(), SkillCount.ToString()}
                                                                                          });


        Messenger.Broadcast(GameEvents.ChangeSkillCount.ToString(), SkillId);
    }
}
