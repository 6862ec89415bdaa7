/*
 * Asset holding one dragon's stats and visuals. Monster_Enemy reads its controllers, max health
 * and AI skill tag when a dragon boss is enabled.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Dragon Stats", menuName = "Stats/Dragon")]
public class SO_Dragon : ScriptableObject
{
    public string d_Name;
    public string d_Desc_en;
    public string d_Desc_id;
    public int d_StartingHealth;
    public int d_MaxHealth;
    public float d_MaxEnergy;
    public RuntimeAnimatorController d_Controller;
    public RuntimeAnimatorController d_BreathController;
    public string d_ParticleTag;

    [Space]
    public Sprite d_Image;

    /// <summary>
    /// Pool tag of the projectile this dragon fires when it acts as an enemy.
    /// </summary>
    public string d_AI_SkillTag;
}
