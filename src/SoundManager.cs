/*
 * Plays sound effects on request through one AudioSource on the same GameObject. Start caches that
 * source, and each public method hands its own Inspector-assigned clip to PlayOneShot, so the play
 * methods need Start to have run first.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    /// <summary>
    /// Set once in Start and shared by every play method.
    /// </summary>
    private AudioSource AS;

    public AudioClip Crash;
    public AudioClip Click;
    public AudioClip Finish;
    public AudioClip Failed;
    public AudioClip ClearCash;
    public AudioClip InsertCash;
    public AudioClip PushItem;
    public AudioClip ReviewItem;
    public AudioClip RemoveItem;
    public AudioClip Buyitem;
    public AudioClip Collision;
    public AudioClip MachineExplosion;
    public AudioClip WOF_Tick;
    public AudioClip PinCard;

    void Start()
    {
        // The AudioSource must sit on this same GameObject, since GetComponent does not search
        // children or parents.
        AS = GetComponent<AudioSource>();
    }

    public void WOF_TickSound()
    {
        // PlayOneShot layers the clip over sounds already playing instead of replacing them, so
        // rapid repeated ticks overlap.
        AS.PlayOneShot(WOF_Tick);
    }

    public void PinCardSound()
    {
        AS.PlayOneShot(PinCard);
    }

    public void MachineExplosionSound()
    {
        AS.PlayOneShot(MachineExplosion);
    }

    public void CrashSound()
    {
        AS.PlayOneShot(Crash);
    }

    public void ClickSound()
    {
        AS.PlayOneShot(Click);
    }

    public void FinishSound()
    {
        AS.PlayOneShot(Finish);
    }

    /// <summary>
    /// Plays the clip held in Failed.
    /// </summary>
    public void GameOverSound()
    {
        AS.PlayOneShot(Failed);
    }

    public void ClearCashSound()
    {
        AS.PlayOneShot(ClearCash);
    }

    public void InsertCashSound()
    {
        AS.PlayOneShot(InsertCash);

    }

    public void PushItemSound()
    {
        AS.PlayOneShot(PushItem);
    }

    public void ReviewItemSound()
    {
        AS.PlayOneShot(ReviewItem);
    }

    public void RemoveItemSound()
    {
        AS.PlayOneShot(RemoveItem);
    }

    public void BuyitemSound()
    {
        AS.PlayOneShot(Buyitem);
    }

    public void CollisionSound()
    {
        AS.PlayOneShot(Collision);
    }
}
