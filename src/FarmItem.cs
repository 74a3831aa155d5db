/*
 * Holds one placed building: its type, owner, scene objects and gameplay stats. SetItemProperties
 * binds it to a GameObject, caches its Animator and SpriteRenderer, and clears the "play"
 * animation flag. It then dispatches on type to a setter that assigns the sprite from GameManager
 * and the type's numbers. Types without a case keep the field defaults.
 */
using UnityEngine;
public class FarmItem
{
    public FarmItemTypes type;
    public Player player;
    public Transform transform;
    public Vector2 position;
    public Animator animator;
    public SpriteRenderer sprite;
    public float health;
    public float healthToGivePlayer; // food;
    public float damageToOtherPlayers; // spikes
    public float scale = 1;

    //energy producer
    public float energyProducerRate1 = 0.1f;
    public float energyProducerRate2 = 0.2f;
    //stone producer
    public float stoneProducerRate = 1;

    /// <summary>
    /// The GameObject needs an Animator and a SpriteRenderer; GetComponent returns null otherwise
    /// and the first use throws. Health and the other stats stay at their defaults until this runs.
    /// </summary>
    public void SetItemProperties(FarmItemTypes itemType, Player owner, GameObject go)
    {
        type = itemType;
        player = owner;
        transform = go.transform;
        animator = go.GetComponent<Animator>();
        animator.SetBool("play", false);
        sprite = go.GetComponent<SpriteRenderer>();
        switch (itemType)
        {
            case FarmItemTypes.food:
                Food1();
                break;
            case FarmItemTypes.food2:
                Food2();
                break;
            case FarmItemTypes.armor:
                Armor1();
                break;
            case FarmItemTypes.armor2:
                Armor2();
                break;
            case FarmItemTypes.spikes:
                Spike1();
                break;
            case FarmItemTypes.spikes2:
                Spike2();
                break;

            case FarmItemTypes.windmill:
                Windmill1();
                break;
            case FarmItemTypes.windmill2:
                Windmill2();
                break;
            case FarmItemTypes.mine:
                Mine();
                break;
        }
    }
    /// <summary>
    /// Tier values: food heals 20 or 40, armor has 15 or 25 health, spikes deal 20 or 40 with 10 or
    /// 20 health, windmills have 10 or 20 health and the mine 100.
    /// </summary>
    void Food1()
    {
        sprite.sprite = GameManager.instance.food1Image;
        healthToGivePlayer = 20;
    }
    void Food2()
    {
        sprite.sprite = GameManager.instance.food2Image;
        healthToGivePlayer = 40;
    }
    void Armor1()
    {
        sprite.sprite = GameManager.instance.armor1Image;
        health = 15;
    }
    void Armor2()
    {
        sprite.sprite = GameManager.instance.armor2Image;
        health = 25;
    }
    void Spike1()
    {
        sprite.sprite = GameManager.instance.spike1Image;
        damageToOtherPlayers = 20;
        health = 10;
    }
    void Spike2()
    {
        sprite.sprite = GameManager.instance.spike2Image;
        damageToOtherPlayers = 40;
        health = 20;
    }
    void Windmill1()
    {
        sprite.sprite = GameManager.instance.wind1Image;
        health = 10;
    }
    void Windmill2()
    {
        sprite.sprite = GameManager.instance.wind2Image;
        health = 20;
    }
    void Mine()
    {
        sprite.sprite = GameManager.instance.mineImage;
        health = 100;
    }
}
