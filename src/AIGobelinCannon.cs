/*
 * Fires alternately from two linked cannon views at a board case. Each AttackCase mirrors the body
 * toward the firing cannon, shakes the camera, marks the target, and starts a separate coroutine
 * that drops an area bullet on that case one second later. BeforeStart must run before any attack,
 * because it caches the two cannons and the visual's base x scale that AttackCase reads.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGobelinCannon : BaseAI
{
	public AIAttackDefinition Attack;
	private GameObject m_enemyVisual;
	private float m_baseScaleX;

	/// <summary>
	/// Flipped at the end of every AttackCase, so shots go left, right, left and so on, starting
	/// with the left cannon.
	/// </summary>
	private bool m_isRightCannon;
	private ActorView m_leftCannon;
	private ActorView m_rightCannon;

	public AIGobelinCannon(EnemyView enemy) : base(enemy)
	{
		List<FieldData> aiParams = enemy.Informations.AIParams;
		Attack = (AIAttackDefinition)aiParams[0].AttackDefinition;
		ListActions = aiParams[1].ListSequenceActions;
	}

	public override void BeforeStart()
	{
		// Linked view 0 is taken as the left cannon and view 1 as the right one; at least two must
		// exist.
		List<ActorView> linkedActorViews = m_enemy.ActorView.LinkedActorViews;
		m_leftCannon = linkedActorViews[0];
		m_rightCannon = linkedActorViews[1];
		m_enemyVisual = m_enemy.SpriteRenderer.gameObject;
		m_baseScaleX = m_enemyVisual.transform.localScale.x;
	}

	protected override IEnumerator AttackCase(int index)
	{
		// Multiplies the cached base scale rather than the current one, so repeated flips never
		// compound; a negative x mirrors the body for the right cannon.
		m_enemyVisual.transform.localScale = new Vector3(m_baseScaleX * (m_isRightCannon ? -1 : 1), m_enemyVisual.transform.localScale.y, m_enemyVisual.transform.localScale.z);
		m_enemy.PlayAction("AttackStart", false);
		if (m_isRightCannon)
		{
			m_rightCannon.PlayAction("Attack", false);
		}
		else
		{
			m_leftCannon.PlayAction("Attack", false);
		}
		Camera.main.GetComponent<CameraTools>().Shake(0.25f, 20f, 0.25f, Vector2.zero, 0.1f);
		yield return new WaitForSeconds(0.1f);
		Vector3 pos0 = this.GetPositionInBoard(index);
		this.CreateTarget(pos0, ResourcesFight.TargetAnimation, 1f);
		// Started on the enemy rather than yielded, so AttackCase finishes while the drop is still
		// pending.
		m_enemy.StartCoroutine(this.OnBulletDown(this.GetCaseByIndex(index)));
		m_isRightCannon = !m_isRightCannon;
	}

	private IEnumerator OnBulletDown(BoardCase boardCase)
	{
		yield return new WaitForSeconds(1f);
		this.CreateBullet(boardCase);
	}

	private void CreateBullet(BoardCase boardCase)
	{
		BulletAreaCase bullet = InstanceCache<ResourcesManager>.Instance.Instantiate<BulletAreaCase>(ResourcesCollection.Fight, Attack.BulletResource);
		bullet.Damage = GetDamage(Attack.AttackValue);
		bullet.SetDestination(boardCase);
		// The bullet appears 5 units above the target case, with that case as its destination.
		bullet.transform.position = boardCase.transform.position + new Vector3(0f, 5f, 0f);
	}

	private Vector3 GetPositionInBoard(int index)
	{
		return MainGameplay.Instance.Board.Cases[index].transform.position;
	}

	private BoardCase GetCaseByIndex(int index)
	{
		return MainGameplay.Instance.Board.Cases[index];
	}
}
