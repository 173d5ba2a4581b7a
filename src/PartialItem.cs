/*
 * Shows a collectible trophy piece unless the database already records it as collected. When the
 * character touches it, it plays the pickup feedback and records the piece.
 */
using UnityEngine;

public class PartialItem : MonoBehaviour
{
    private const string SOUND = "pickup_key";

    public enum Variant
    {
        None,
        /// <summary>
        /// Every value except None must name a prefab, because Start looks the model up by the
        /// enum's name string.
        /// </summary>
        Anubis1, Bonsai1, Chess1, Chest1, Column1, Dragon1, Fan1, Cart1, Mushroom1, Pagoda1, Shell1, Snail1, Sphinx1, Clock1, Turtle1,
        Anubis2, Bonsai2, Chess2, Chest2, Column2, Dragon2, Fan2, Cart2, Mushroom2, Pagoda2, Shell2, Snail2, Sphinx2, Clock2, Turtle2, Animal
    }

    public Variant Current;
    public GameObject PickupEffect;
    public LinksList Prefabs;
    public Transform Anchor;

    // Use this for initialization
    void Start()
    {
        bool got = Database.GetTrophy(Current);
        if (got)
        {
            // A piece that was already collected removes itself before any model is built.
            Destroy(gameObject);
            return;
        }

        GameObject model = Instantiate(Prefabs.Get(Current.ToString()));
        model.transform.SetParent(Anchor, false);
        model.transform.localRotation = Quaternion.identity;

    }

    void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Character")) return;

        // you got it.
        GameObject pickupInstance = ObjectPoolController.Instantiate(PickupEffect);
        Starburst burst = pickupInstance.GetComponent<Starburst>();
        burst.AttachTo(other.attachedRigidbody.transform);
        AudioController.Play(SOUND);
        MedalController.Show(BonusAnimal.Trophy);
        UITools.Off(gameObject);
        // Destroy takes effect at the end of the frame, so the AddTrophy call below still runs.
        Destroy(gameObject);
        Database.AddTrophy(Current);
    }
}
