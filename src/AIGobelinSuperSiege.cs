/*
 * Two-call wind attack. The first AttackAround stores its index in m_index and plays a board wind
 * effect, rotated toward that side, as a warning. The next call ignores its own index: it sweeps a
 * tornado across the board, pushes every hero group one case in the stored direction, then damages
 * and briefly stuns the groups that could not move. m_index is cleared at the end so the cycle
 * restarts, and m_groupsToDamage is cleared at the start of every call and filled by MoveGroup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AIGobelinSuperSiege : BaseAI
{
	public AIAttackDefinition Attack;
	/// <summary>
	/// Null means no wind is pending; the warning call sets it and the push call consumes it.
	/// </summary>
	private int? m_index;
	private List<HeroGroupView> m_groupsToDamage = new List<HeroGroupView>();

	public AIGobelinSuperSiege(EnemyView enemy) : base(enemy)
	{
		List<FieldData> aiParams = enemy.Informations.AIParams;
		Attack = (AIAttackDefinition)aiParams[0].AttackDefinition;
		ListActions = aiParams[1].ListSequenceActions;
    }

	protected override IEnumerator AttackAround(int index)
	{
		this.m_groupsToDamage.Clear();
		if (null == this.m_index)
		{
			this.m_index = index;
			ActorView spiralWind = InstanceCache<ResourcesManager>.Instance.Instantiate<ActorView>(ResourcesCollection.Fight, ResourcesFight.FX_BoardWind);
			spiralWind.transform.position = MainGameplay.Instance.Board.GetCaseAt(1, 1).transform.position;
			if (3 > index)
			{
				spiralWind.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			}
			else if (6 > index)
			{
				spiralWind.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
			}
			else if (9 > index)
			{
				spiralWind.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
			}
			else
			{
				spiralWind.transform.localRotation = Quaternion.Euler(0f, 0f, -90f);
			}
			spiralWind.PlayAction("Blow", false);
			UnityEngine.Object.Destroy(spiralWind.gameObject, 2f);
		}
		else
		{
			// Uses the stored index, so the push follows the side that was warned about rather
			// than this call's index.
			index = (int)this.m_index;
			GameObject tornado = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.FX_Tornado);
			tornado.transform.position = MainGameplay.Instance.Board.GetCaseAt(1, 1).transform.position;
			// The tornado starts 2 units off the GetCaseAt(1,1) case, on the side opposite its
			// travel, and is destroyed after 1 s.
			float amplitude = 2f;
			float time = 1f;
			UnityEngine.Object.Destroy(tornado, time);
			if (3 > index)
			{
				tornado.transform.position += new Vector3(0f, -amplitude, 0f);
				LeanTween.moveY(tornado, amplitude, time);
			}
			else if (6 > index)
			{
				tornado.transform.position += new Vector3(amplitude, 0f, 0f);
				LeanTween.moveX(tornado, -amplitude, time);
			}
			else if (9 > index)
			{
				tornado.transform.position += new Vector3(0f, amplitude, 0f);
				LeanTween.moveY(tornado, -amplitude, time);
			}
			else
			{
				tornado.transform.position += new Vector3(-amplitude, 0f, 0f);
				LeanTween.moveX(tornado, amplitude, time);
			}
			yield return new WaitForSeconds(0.5f);
			int directionX = 0;
			int directionY = 0;
			// Groups are moved starting from the row or column nearest the push destination, so a
			// group ahead vacates its case before the one behind tries to enter it. For example,
			// with directionY = 1 the loop walks y from 2 down to 0.
			if (3 > index)
			{
				directionY = 1;
				for (int y = 2; 0 <= y; y--)
				{
					for (int x = 0; 3 > x; x++)
					{
						MoveGroup(directionX, directionY, y, x);
					}
				}
			}
			else if (6 > index)
			{
				directionX = -1;
				for (int x2 = 0; 3 > x2; x2++)
				{
					for (int y2 = 2; 0 <= y2; y2--)
					{
						MoveGroup(directionX, directionY, y2, x2);
					}
				}
			}
			else if (9 > index)
			{
				directionY = -1;
				for (int y3 = 0; 3 > y3; y3++)
				{
					for (int x3 = 0; 3 > x3; x3++)
					{
						MoveGroup(directionX, directionY, y3, x3);
					}
				}
			}
			else
			{
				directionX = 1;
				for (int y4 = 2; 0 <= y4; y4--)
				{
					for (int x4 = 2; 0 <= x4; x4--)
					{
						// MoveGroup takes y before x, so this call passes x4 in the y slot and y4
						// in the x slot; the outer loop therefore walks x from 2 down to 0, which
						// is the order the push toward +x needs.
						MoveGroup(directionX, directionY, x4, y4);
					}
				}
			}
			this.m_index = null;
			bool applyDamage = false;
			foreach (HeroGroupView group in this.m_groupsToDamage)
			{
				applyDamage = true;
				foreach (HeroView unit in group.Units)
				{
					// Bumps each damaged unit's sprite 0.2 units in the push direction and back
					// once.
					LeanTween.moveLocal(unit.SpriteRenderer.gameObject, new Vector3((float)directionX, (float)directionY, 0f) * 0.2f, 0.1f).setLoopPingPong(1);
				}
			}
			if (applyDamage)
			{
				yield return new WaitForSeconds(0.1f);
				foreach (HeroGroupView group2 in this.m_groupsToDamage)
				{
					// For each blocked group in turn: apply area damage, spawn a slash effect,
					// shake the camera, call StopTime(0.5), then lift the stun after 0.1 s.
					group2.AreaDamage(GetDamage(Attack.AttackValue), true, true);
					GameObject slashSource = InstanceCache<ResourcesManager>.Instance.Instantiate(ResourcesCollection.Fight, ResourcesFight.SlashSource);
					slashSource.transform.position = group2.GetUnit(0).SpriteRenderer.transform.position + new Vector3(0f, 0.05f, 0f);
					slashSource.GetComponentInChildren<SpriteRenderer>().sortingOrder = 8000;
					slashSource.GetComponentInChildren<SpriteAnimation>().IgnoreTimeScale = true;
					BaseGameEvent.ShakeCameraLittle(0f);
					TimeManager.Instance.StopTime(0.5f);
					// A realtime wait is used so the pause still ends while scaled time is
					// stopped.
					yield return new WaitForSecondsRealtime(0.1f);
					group2.StopStun();
				}
			}
        }
	}

	/// <summary>
	/// If the case one step along (directionX, directionY) exists and is empty, the group at (x, y)
	/// moves onto it. Otherwise, including at a board edge where GetCaseAt gives null, the group is
	/// queued for damage and stunned. A group stuck behind a blocked group is blocked as well.
	/// </summary>
	private void MoveGroup(int directionX, int directionY, int y, int x)
	{
		HeroGroupView group = MainGameplay.Instance.Board.GetCaseAt(x, y).CurrentGroup;
		if (null != group)
		{
			BoardCase boardCase = MainGameplay.Instance.Board.GetCaseAt(x + directionX, y + directionY);
			if (null != boardCase && null == boardCase.CurrentGroup)
			{
				group.SetCase(boardCase);
			}
			else
			{
				this.m_groupsToDamage.Add(group);
				group.StartStun();
			}
		}
	}
}
