/*
 * Scene controller for stepping through a list of particle prefabs and spawning copies of the
 * current one from the Effects pool at child positions. Labels show the current prefab name and
 * the requested count. Next and Prev wrap the index around ParticlesList. PlayParticles clears the
 * pool before spawning. ChangeCountParticles changes the count by a signed step read from a
 * GameObject's name and stops at zero.
 */
using UnityEngine;
using PathologicalGames;
using Assets.Scripts.Match3;

public class ParticleTestLogic : MonoBehaviour
{
    public GameObject MashaModel;
    public UILabel ParticlesCount;
    public Transform PositionsObject;
    public GameObject CurrentParticleObject;
    public UILabel CurrentParticleLabel;
    public int Particles;
    public int CurrentParticleIndex;

    public GameObject[] ParticlesList;
    public Transform[] Positions;
    private void Start()
    {
        CurrentParticleIndex = 0;
        Particles = 0;
        // GetComponentsInChildren includes PositionsObject's own transform, so Positions[0] is the
        // parent itself and PlayParticles begins at index 1.
        Positions = PositionsObject.GetComponentsInChildren<Transform>();
        // ParticlesList must not be empty, because index 0 is read at once.
        SetUpParticle();
        ParticlesCountLabelUpdate();
    }
    private void ParticleNameLabelUpdate()
    {
        CurrentParticleLabel.text = string.Format("ParticleName: {0}", 
            CurrentParticleObject.name);
    }

    private void ParticlesCountLabelUpdate()
    {
        ParticlesCount.text = string.Format("Particles: {0}", Particles);
    }
    private void SetUpParticle()
    {
        CurrentParticleObject = ParticlesList[CurrentParticleIndex];
        ParticleNameLabelUpdate();
    }
    public void NextParticle()
    {
        // Wraps from the last index to 0. Example: with 4 prefabs, index 3 goes to 0.
        if (CurrentParticleIndex == ParticlesList.Length - 1)
        {
            CurrentParticleIndex = 0;
            SetUpParticle();
        }
        else
        {
            CurrentParticleIndex ++;
            SetUpParticle();
        }
    }
    public void PrevParticle()
    {
        // Wraps from 0 back to the last index. Example: with 4 prefabs, index 0 goes to 3.
        if (CurrentParticleIndex == 0)
        {
            CurrentParticleIndex = ParticlesList.Length - 1;
            SetUpParticle();
        }
        else
        {
            CurrentParticleIndex --;
            SetUpParticle();
        }        
    }
    public void EnableDisableMashaModel()
    {
        // Toggles the model between active and inactive.
        if (MashaModel.activeSelf == true)
        {
            MashaModel.SetActive(false);
        }
        else
        {
            MashaModel.SetActive(true);
        }
    }
    public void DespawnAllParticles()
    {
        PoolManager.Pools["Effects"].DespawnAll();
    }
    public void PlayParticles()
    {
        PoolManager.Pools["Effects"].DespawnAll();
        // The loop runs i from 1 to Particles-1, so Positions must have at least Particles
        // entries. Example: Particles 3 spawns at Positions[1] and Positions[2].
        for (int i = 1; i < Particles; i ++)
        {
            ParticlesFromPool particle = PoolManager.Pools["Effects"].Spawn(CurrentParticleObject, Positions[i].transform).GetComponent<ParticlesFromPool>();
            // Each spawn is parented to its position transform and then moved to that parent's
            // local origin.
            particle.GetComponent<Transform>().transform.localPosition = 
                new Vector3(0, 0, 0);
            particle.Play(true);
        }
    }
    public void ChangeCountParticles(GameObject GO)
    {
        // The sender's name is the signed step, such as "-5"; Convert.ToInt32 throws if the name
        // is not a number.
        int countCalculate = System.Convert.ToInt32(GO.name);
        int countTheoretically = Particles;
        countTheoretically += countCalculate;
        // Clamps at zero. Example: Particles 3 with a step of -5 sums to -2, so Particles becomes
        // 0.
        if (countTheoretically <= 0)
        {
            Particles = 0;
            ParticlesCountLabelUpdate();
        }
        else
        {
            Particles += countCalculate;
            ParticlesCountLabelUpdate();
        }        
    }
}
