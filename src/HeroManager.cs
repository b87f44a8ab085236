/*
 * Keeps a single HeroInfo in a singleton that persists across scene loads. Awake keeps the first
 * instance and destroys the whole GameObject of any later duplicate. Start calls Load.
 * CalculateParams runs five calculators in a fixed order, each writing one field of info.
 */
using UnityEngine;

[System.Serializable]
public class HeroInfo
{
    public string towerName;
    public string bodyName;

    public int health;
    public int armor;
    public float damage;
    public float reloadDuration;
    public float moveSpeed;

    /// <summary>
    /// Sets the numeric fields to zero; towerName and bodyName stay null.
    /// </summary>
    public HeroInfo(string name)
    {
        health = 0;
        armor = 0;
        damage = 0;
        reloadDuration = 0;
        moveSpeed = 0;
    }

}

public class HeroManager : MonoBehaviour {

    public static HeroManager instance = null;

    private HeroInfo info = new HeroInfo("name");

    void Awake()
    {
        if ((instance != null) && (instance != this))
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        Load();
    }

    public void Save()
    {

    }

    private void Load()
    {

    }

    private string GetSavedFilename()
    {
        // Gives a path such as "<persistentDataPath>/HeroInfo.gd".
        return Application.persistentDataPath + "/HeroInfo.gd";
    }

    private void CalculateParams()
    {
        CalculateHealth();
        CalculateArmor();
        CalculateDamage();
        CalculateReloadDuration();
        CalculateMoveSpeed();
    }

    private void CalculateHealth()
    {
        info.health = 0;
    }

    private void CalculateArmor()
    {
        info.armor = 0;
    }

    private void CalculateDamage()
    {
        info.damage = 0;
    }

    private void CalculateReloadDuration()
    {
        info.reloadDuration = 0;
    }

    private void CalculateMoveSpeed()
    {
        info.moveSpeed = 0;
    }
}
