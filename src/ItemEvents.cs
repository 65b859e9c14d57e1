/*
 * Hooks on an item's animated object that drive its Animator bools and the owning Actor's item-use
 * state. The Actor is taken from the serialized Rigidbody2D's object in Awake when it was not
 * assigned, and every hook other than AddSnakeForce relies on it. A melee use runs in a fixed
 * order: a mid-clip hook lowers the trigger bool and sets isEndingItemUse, then an End hook raises
 * AttackOver and clears both use flags. Other hooks set the charge level, heal, end heals, and
 * push the body with sound and camera feedback.
 */
using UnityEngine;

public class ItemEvents : MonoBehaviour
{

	/*
	 * animator variables
	 */
	Animator ani;
	// Called when Awake is called
	void Awake()
	{
		// Get the animator component
		ani = GetComponent<Animator>();
		// The Actor is looked up only when rb is set and actor is still empty; otherwise actor
		// must be assigned in the inspector.
		if (rb && !actor)
        {
			actor = rb.GetComponent<Actor>();
        }
	}

	//Cancel the attack will let the player switch weapons, it will stop the animations.
	public void CancelAttack()
	{
		// Lowers every bool that the item animationName values set (Swing, Stab, Heal, EnemyStab
		// and others), and also resets chargeTimer, which the End hooks leave alone.
		ani.SetBool("AttackOver", true);
		ani.SetBool("Swing", false);
		ani.SetBool("EnemySwing", false);
		ani.SetBool("QuickSwing", false);
		ani.SetBool("Stab", false);
		ani.SetBool("Heal", false);
		ani.SetBool("EnemyStab", false);
		actor.isUsingItem = false;
		actor.isEndingItemUse = false;
		actor.chargeTimer = 0;
	}

	public void ChargeMed()
	{
		// ChargeMed puts chargeTimer one step below GameController.critDam and ChargeMax sets it
		// exactly to that value; with critDam 3 they give 2 and 3.
		actor.chargeTimer = GameController.instance.critDam - 1;
	}

	public void ChargeMax()
	{
		actor.chargeTimer = GameController.instance.critDam;
	}

    public void Heal()
	{
		
		// The equipped item's damage value is the amount healed, and each call spends one
		// durability.
		actor.GetComponent<HitBehaviour>().Heal(actor.equippedItem.damage);
		actor.equippedItem.currentDurability--;
	}

	public void AttackOver()
    {
		ani.SetBool("Attack", false);
		// The actor must carry a MothEnemyBehaviour, or this access throws; its attackWait is
		// reset to 3.
		actor.GetComponent<MothEnemyBehaviour>().attackWait = 3;
	}

	public void IsItemUseEnding()
	{
		
		actor.isEndingItemUse = true;
	}

	public void IsItemUseEndingFalse()
	{

		actor.isEndingItemUse = false;
	}

	public void AttackStart()
	{

		ani.SetBool("AttackOver", false);
	}

	public void SwingAttack()
	{
		
		// Lowering the trigger bool matters because ItemMelee.UseItem raises it again only when it
		// is false; isEndingItemUse is set while isUsingItem stays true.
		ani.SetBool("Swing", false);
		actor.isEndingItemUse = true;
		
	}

	public void EnemyAttack()
	{
		
		ani.SetBool("EnemySwing", false);
		actor.isEndingItemUse = true;
		
	}

	public void EnemyStab()
	{
		
		ani.SetBool("EnemyStab", false);
		actor.isEndingItemUse = true;
		
	}

	public void EndHeal()
    {
		// Unlike the attack End hooks, this leaves AttackOver and isEndingItemUse untouched.
		actor.isUsingItem = false;
		ani.SetBool("Heal", false);
	}

	public void EndEnemyAttack()
	{

		// Each End hook lowers its own bool, raises AttackOver and clears both use flags, the same
		// reset as CancelAttack minus chargeTimer.
		ani.SetBool("EnemySwing", false);
		ani.SetBool("AttackOver", true);
		actor.isUsingItem = false;
		actor.isEndingItemUse = false;
		
	}

	public void EndEnemyStab()
	{

		ani.SetBool("EnemyStab", false);
		ani.SetBool("AttackOver", true);
		actor.isUsingItem = false;
		actor.isEndingItemUse = false;
	}

	public void EndSwing()
	{

		ani.SetBool("Swing", false);
		ani.SetBool("AttackOver", true);
		actor.isUsingItem = false;
		actor.isEndingItemUse = false;
	}

	public void QuickSwingAttack()
	{

		ani.SetBool("QuickSwing", false);
		actor.isEndingItemUse = true;
		
	}

	public void EndQuickSwing()
	{

		ani.SetBool("QuickSwing", false);
		ani.SetBool("AttackOver", true);
		actor.isUsingItem = false;
		actor.isEndingItemUse = false;
	}

	public void StabAttack()
	{
		
		ani.SetBool("Stab", false);
		actor.isEndingItemUse = true;
		
	}

	public void EndStab()
	{
		
		ani.SetBool("Stab", false);
		ani.SetBool("AttackOver", true);
		actor.isUsingItem = false;
		actor.isEndingItemUse = false;
		
	}

	public void DoneBuildUp()
	{
		actor.doneBuildUp = true;
	}

	[SerializeField]
	private Rigidbody2D rb;
	public Actor actor;
	public AudioClip attackSfx;

	public void AddForce()
	{
		// The sound plays even when rb is unset.
		SFXManager.instance.PlaySFX(attackSfx, transform);
		float force = 200;
		// The push points against the parent's up axis: at parent z 0°, 0+180 turns up into
		// (0,-1), so the force is (0,-200).
		Vector3 direction = Quaternion.Euler(new Vector3(0, 0, transform.parent.rotation.eulerAngles.z + 180)) * Vector3.up;
		if (rb)
		{
			rb.AddForce(new Vector2(direction.x * force, direction.y * force));
		}
		// Camera shift and move happen only when the actor has a PlayerMother component.
		if (actor.GetComponent<PlayerMother>())
		{
			GameplayFeedback.instance.OnCameraShift();
			GameplayFeedback.instance.OnCameraMove(direction);
		}
	}

	public void AddSnakeForce()
	{
		SFXManager.instance.PlaySFX(attackSfx, transform);
		float force = 100;
		if (rb)
		{
			// Uses the rigidbody's own rotation instead of the parent's, with half the force (100)
			// and no camera feedback.
			Vector3 direction = Quaternion.Euler(new Vector3(0, 0, rb.transform.rotation.eulerAngles.z + 180)) * Vector3.up;
			rb.AddForce(new Vector2(direction.x * force, direction.y * force));
		}
	}

}
