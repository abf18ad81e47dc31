/*
 * Opens one detail panel at a time as a child of this object. Each method ignores an id of 0 and
 * does nothing while this transform already has a child. Otherwise it instantiates the server,
 * local or master prefab, parents it here, and hands the id to the manager found inside. The local
 * variants also pass the lock flag, caller object and scene name through unchanged.
 */
using UnityEngine;

public class Detail : MonoBehaviour {
	
	[SerializeField] GameObject PanelUserDetail = null;
	[SerializeField] GameObject PanelLocalUserDetail = null;
	[SerializeField] GameObject PanelUnitEquipDetail = null;
	
	// サーバのユニットの詳細
	public void UnitServerDetail( int t_member_id ) {
		
		// An id of 0 is treated as no selection and returns before anything is instantiated.
		if( t_member_id == 0 ) return;
		// The child count is the only open-panel guard. A second call while a panel is still
		// parented here is ignored, not queued.
		if( this.transform.childCount == 0 ) {
			
			GameObject go = Instantiate( this.PanelUserDetail ) as GameObject;
			// Parenting under this transform is what lets the guard above see this panel on later
			// calls.
			go.transform.parent = this.transform;
					
			// The manager is looked up by child name. If the prefab has no child with this name,
			// FindChild returns null and the call throws after the panel is already instantiated
			// and parented.
			go.transform.FindChild( "PanelDetailManager" ).GetComponent<PanelDetailManager>().setUnitData( t_member_id );
		}
	}
	// ローカルのユニットの詳細
	public void UnitLocalDetail( int t_member_id, bool isViewLock = false, GameObject go = null, string sceneName = "" ) {
		
		if( t_member_id == 0 ) return;
		if( this.transform.childCount == 0 ) {
			
			GameObject g = Instantiate( this.PanelLocalUserDetail ) as GameObject;
			g.transform.parent = this.transform;
			
			// 図鑑から詳細を見た時の処理
			g.transform.FindChild( "PanelLocalDetailManager" ).GetComponent<PanelLocalDetailManager>().setUnitData( t_member_id, isViewLock, go, sceneName );
		}
	}
	// マスターのユニットの詳細
	public void UnitMasterDetail( int t_member_id ) {	
		
		if( t_member_id == 0 ) return;
		if( this.transform.childCount == 0 ) {
			
			GameObject go = Instantiate( this.PanelUnitEquipDetail ) as GameObject;
			go.transform.parent = this.transform;
					
			go.transform.FindChild( "PanelUnitEquipDetailManager" ).GetComponent<PanelUnitEquipDetailManager>().setUnitData( t_member_id );
		}
	}
	
	// サーバの装備の詳細
	public void EquipServerDetail( int t_member_id ) {
		
		if( t_member_id == 0 ) return;
		if( this.transform.childCount == 0 ) {
			
			// Server equipment details reuse the server unit prefab and manager; only the set
			// method differs.
			GameObject go = Instantiate( this.PanelUserDetail ) as GameObject;
			go.transform.parent = this.transform;
					
			go.transform.FindChild( "PanelDetailManager" ).GetComponent<PanelDetailManager>().setEquipData( t_member_id );
		}
	}
	// ローカルの装備の詳細
	public void EquipLocalDetail( int t_member_id, bool isViewLock = false, GameObject go = null, string sceneName = "" ) {
		
		if( t_member_id == 0 ) return;
		if( this.transform.childCount == 0 ) {
			
			GameObject g = Instantiate( this.PanelLocalUserDetail ) as GameObject;
			g.transform.parent = this.transform;
					
			g.transform.FindChild( "PanelLocalDetailManager" ).GetComponent<PanelLocalDetailManager>().setEquipData( t_member_id, isViewLock, go, sceneName );
		}
	}
	// マスターの装備の詳細
	public void EquipMasterDetail( int t_member_id ) {	
		
		if( t_member_id == 0 ) return;
		if( this.transform.childCount == 0 ) {
			
			GameObject go = Instantiate( this.PanelUnitEquipDetail ) as GameObject;
			go.transform.parent = this.transform;
					
			go.transform.FindChild( "PanelUnitEquipDetailManager" ).GetComponent<PanelUnitEquipDetailManager>().setEquipData( t_member_id );
		}
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
