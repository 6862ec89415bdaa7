/*
 * Asset describing a food: name, two description strings, rarity flags, a status index and a
 * particle pool tag.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New Food Stats", menuName = "Stats/Food")]
public class SO_Food : ScriptableObject
{
    public string f_Name;
    public string f_Desc_en;
    public string f_Desc_id;

    public bool f_Common;
    public bool f_Rare;
    public bool f_Myth;

    public int f_IndexStatus;
    public string f_ParticleTag;
}
