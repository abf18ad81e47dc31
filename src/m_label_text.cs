/// <summary>
/// Holds one m_label_text row, copying its id, scene id, owner name, label name and displayed text
/// from the current row of the given query.
/// </summary>
public class m_label_text {
	public m_label_text(SQLiteQuery qr) {
		this.id = qr.GetInteger("id");
		this.scene_id = qr.GetInteger("scene_id");
		this.owner_name = qr.GetString("owner_name");
		this.label_name = qr.GetString("label_name");
		this.label_text = qr.GetString("label_text");
	}
	public int id { get; set; }
	public int scene_id { get; set; }
	public string owner_name { get; set; }
	public string label_name { get; set; }
	public string label_text { get; set; }

}
