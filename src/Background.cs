/*
 * Chooses the background theme from campaign progress. Reload maps LevelManager's unlocked level
 * count to a tier, applies that tier's material from themeLibrary, and plays only the matching
 * particle set while stopping the others. Awake fills the particle array and sizes the object to
 * cover the screen. PlayParticles and StopParticles act on whatever set Reload last chose, so
 * Reload must run before them.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    public BGParticles carbon;
    public BGParticles aqua;
    public BGParticles beryllium;

    private BGParticles currentBGParticles;
    private BGParticles[] allBGParticles;

    private CampaignTierType tierType;

    public ThemeLibrary themeLibrary;
    public MeshRenderer backgroundMesh;

    void Awake()
    {
        allBGParticles = new BGParticles[] { carbon, aqua, beryllium };

        transform.localScale = TransformUtils.PercentToScale(100, 100);
        TransformUtils.SetPercentXY(transform, 50, 50);
    }

    public void Reload()
    {
        int levelsUnlocked = LevelManager.Instance().LEVELS_UNLOCKED;

        // Example: 80 unlocked gives CARBON, 81 to 160 give AQUA, and 161 or more give BERYLLIUM;
        // zero and negative counts also fall to CARBON.
        if (levelsUnlocked <= 80)
        {
            tierType = CampaignTierType.CARBON;
        }
        else if (levelsUnlocked > 80 && levelsUnlocked <= 160)
        {
            tierType = CampaignTierType.AQUA;
        }
        else if (levelsUnlocked > 160)
        {
            tierType = CampaignTierType.BERYLLIUM;
        }

        switch (tierType)
        {
            case CampaignTierType.AQUA:
                currentBGParticles = aqua;
                break;
            case CampaignTierType.BERYLLIUM:
                currentBGParticles = beryllium;
                break;
            case CampaignTierType.CARBON: default:
                currentBGParticles = carbon;
                break;
        }

        backgroundMesh.material = themeLibrary.FindTierByType(tierType).bgMaterial;

        for (int i = 0; i < allBGParticles.Length; i++)
        {
            if (currentBGParticles == allBGParticles[i])
            {
                allBGParticles[i].Play();
            }
            else
            {
                allBGParticles[i].Stop();
            }
        }
    }

    public void PlayParticles()
    {
        currentBGParticles.Play();
    }

    public void StopParticles()
    {
        currentBGParticles.Stop();
    }
}
