/*
 * Asset with a monster boss's stats; Monster_Enemy takes its controller, health and projectile
 * pool tag on enable.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Monster Stats", menuName = "Stats/Monster")]
public class SO_Monsters : ScriptableObject
{
    public string mo_Name;
    public string mo_Desc_en;
    public string mo_Desc_id;
    public int mo_Health;
    public string mo_SkillTag;

    public RuntimeAnimatorController mo_Controller;
}
