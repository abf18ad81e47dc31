/*
 * Spawns floating number prefabs for damage to the player's side, for heals and for hits on
 * enemies, and shakes a set of transforms sideways after an attribute-strong hit. Start caches the
 * prefabs and records where each shake target rests. setEnemyNumber starts or lengthens the shake
 * through setVibration, and LateUpdate then advances it 15 steps per frame until it reaches 360
 * and stops. Each spawn hands a value, a type code and a colour to the NumberEffect on the spawned
 * object.
 */
using UnityEngine;

public class BattleNumber : MonoBehaviour
{
	/// <summary>
	/// The order must match the prefabNumber array, because the enum value cast to int is the array
	/// index.
	/// </summary>
	enum eNUMBER{ NORMAL, STRONG, WEAK, POPUP, HEAL, KILLER }

	[SerializeField]
	GameObject[] prefabNumber;

	[SerializeField]
	Transform[] trnsVibration;


	/*-------------------
	 * UNIT VALUE
	-------------------*/
	//揺れ幅
	bool vibration = false;
	
	/// <summary>
	/// Step counter for the running shake; LateUpdate ends the shake once it reaches 360.
	/// </summary>
	int angleValue = 0;
	
	Vector3[] basePosition = null;

	
	void setVibration()
	{
		// A second strong hit during a shake subtracts 360, adding a full cycle instead of
		// restarting. At angle 90 it becomes -270, which needs 42 more frames ((360+270)/15)
		// instead of 18.
		if(vibration==true){
			//重複振動
			angleValue -= 360;
		} else {
			//新規振動
			vibration = true;
			angleValue = 0;
		}
	}

	void Start()
	{
		Utility.CachePrefab(prefabNumber);

		// The base positions must exist before LateUpdate runs, because each shake frame sets base
		// plus offset rather than adding to the current position, so offsets never accumulate.
		basePosition = new Vector3[ this.trnsVibration.Length ];

		for(int i=0;i<this.trnsVibration.Length;i++)basePosition[i] = this.trnsVibration[i].localPosition;
	}
	
	void LateUpdate()
	{
		if(this.vibration==true){
			
			this.angleValue+=15;
			
			// On the last frame the angle is reset to 0 before the offset is computed, and sin(0)
			// is 0, so the targets land exactly on their base positions.
			if(angleValue>=360)
			{
				this.vibration=false;
				this.angleValue=0;
			}
			
			// Only x moves; the offset swings between -6 and 6.
			Vector3 vib = new Vector3( Mathf.Sin(angleValue)*-6,0);
			
			for(int i=0;i<this.trnsVibration.Length;i++)
			{
				this.trnsVibration[i].localPosition = this.basePosition[i] + vib;
			}
		}
	}
	
	public void setUnitNumber(int damage, int damageCount)
	{
		//自分に与えるダメージ
		if(0<damage) {
			GameObject inst = Utility.CreatePrefab("UNIT", prefabNumber[(int)eNUMBER.POPUP], this.gameObject);
			// Each further damageCount stacks the popup 40 units higher: count 0 gives y 100, and
			// count 2 gives y 180.
			inst.transform.localPosition = new Vector3(-160.0f,(100.0f+(damageCount*40.0f)));
			setNumber(inst, 0, damage, new Color32(255,0,0,255));
		}
	}

	public void setHealNumber(int heal)
	{
		// A heal of zero or less shows nothing, the same as damage in setUnitNumber.
		if(0 < heal) {
			GameObject inst = Utility.CreatePrefab("HEAL", prefabNumber[(int)eNUMBER.HEAL], this.gameObject);
			inst.transform.localPosition = new Vector3(-160.0f, 200.0f);
			setNumber(inst, 1, heal, new Color32(0, 255, 109, 255));
		}
	}

	public void setEnemyNumber(ATTRIBUTE unitAttrib, Enemy enemy, int damage, bool killerFlg)
	{
		if(0 < damage) {
			//属性判定
			eNUMBER attrNo = eNUMBER.NORMAL;
			// A killer hit overrides any attribute advantage; otherwise the attacker's attribute
			// is compared with the enemy's attribute.
			if(killerFlg) {
				attrNo = eNUMBER.KILLER;	//会心の一撃
			} else if(CardInfo.isAttributeStrongThanWithAttribute(unitAttrib, enemy.attrib)) {
				//攻撃属性＞相手属性
				attrNo = eNUMBER.STRONG;
			} else if(CardInfo.isAttributeWeakThanWithAttribute(unitAttrib, enemy.attrib)) {
				//攻撃属性＜相手属性
				attrNo = eNUMBER.WEAK;
			}

			// The prefab root is positioned, but the number is written to its child object named
			// Damage.
			GameObject inst = Utility.CreatePrefab("ENEMY", prefabNumber[(int)attrNo], this.gameObject);
			Vector2 size = Utility.GetSpriteSize(enemy.gameObject, "Enemy");

			// The number appears 130 units to the right of the enemy and half the enemy sprite's
			// height above its local position.
			inst.transform.localPosition = enemy.transform.localPosition + new Vector3(130.0f, size.y / 2.0f);
			Color32 col = new Color32(255, 255, 255, 255);
			// Killer hits are yellow, strong and weak hits take the attacking attribute's colour,
			// and normal hits stay white.
			if(attrNo == eNUMBER.KILLER) {
				//会心の一撃
				col = new Color32(255, 255, 0, 255);
			} else if(attrNo != eNUMBER.NORMAL) {
				//属性色
				if(unitAttrib == ATTRIBUTE.FIRE) {
					col = new Color32(255,0,0,255);
				} else if(unitAttrib == ATTRIBUTE.ICE) {
					col = new Color32(0, 154, 214, 255);
				} else if(unitAttrib == ATTRIBUTE.WIND) {
					col = new Color32(0, 255, 128, 255);
				} else if(unitAttrib == ATTRIBUTE.EARTH) {
					col = new Color32(188, 118, 60, 255);
				} else {
					col = new Color32(255, 0, 128, 255);
				}
			}

			setNumber(Utility.Find(inst, "Damage"), 2, damage, col);

			// Only strong hits shake; weak and killer hits do not.
			if(attrNo == eNUMBER.STRONG) {
				setVibration();
			}
		}
	}

	/// <summary>
	/// The object must carry a NumberEffect. The type codes passed in are 0 for damage to the
	/// player's side, 1 for heals and 2 for enemy hits.
	/// </summary>
	void setNumber(GameObject gobj, int type, int number, Color32 color)
	{
		NumberEffect ne = gobj.GetComponent<NumberEffect>();

		ne.type = type;
		ne.number = number;
		ne.color = color;
	}
}
