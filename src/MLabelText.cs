/*
 * Fetches m_label_text rows for a scene by joining m_scene on scene_id and matching scene_name,
 * then filters them by owner name, label name or both. The two getLabelTextBy wrappers pass null
 * for the filter they don't use. getTitleText reads only the text of the label named title.
 */
using UnityEngine;
using System.Collections.Generic;

public class MLabelText : BaseModel {

	public MLabelText() {
	}

	public Dictionary<int, m_label_text> getLabelTextByOwnerName(string sceneName, string ownerName) {
		return getLabelText(sceneName, ownerName, null);
	}

	public Dictionary<int, m_label_text> getLabelTextByLabelName(string sceneName, string labelName) {
		return getLabelText(sceneName, null, labelName);
	}

	/// <summary>
	/// Returns null when sceneName is empty or when both ownerName and labelName are empty.
	/// Otherwise it returns a dictionary keyed by label id, which is empty if nothing matches.
	/// </summary>
	public Dictionary<int, m_label_text> getLabelText(string sceneName, string ownerName, string labelName) {

		if (string.IsNullOrEmpty(sceneName)) {
			return null;
		}

		Dictionary<int, m_label_text> table = new Dictionary<int, m_label_text>();

		string strsql = string.Empty;
		if (!string.IsNullOrEmpty(ownerName) && !string.IsNullOrEmpty(labelName)) {
			strsql = "SELECT *" + 
					" FROM  m_label_text" + 
					" LEFT  OUTER JOIN m_scene ON m_label_text.scene_id = m_scene.scene_id";
			strsql += " WHERE m_scene.scene_name=?";
			strsql += " AND   m_label_text.owner_name = ?";
			strsql += " AND   m_label_text.label_name  = ?;";

		} else if (string.IsNullOrEmpty(ownerName) && !string.IsNullOrEmpty(labelName)) {
			strsql = "SELECT *" + 
					" FROM  m_label_text" + 
					" LEFT  OUTER JOIN m_scene ON m_label_text.scene_id = m_scene.scene_id";
			strsql += " WHERE m_scene.scene_name=?";
			strsql += " AND   m_label_text.label_name  = ?;";

		} else if (!string.IsNullOrEmpty(ownerName) && string.IsNullOrEmpty(labelName)) {
			strsql = "SELECT *" + 
					" FROM  m_label_text" + 
					" LEFT  OUTER JOIN m_scene ON m_label_text.scene_id = m_scene.scene_id";
			strsql += " WHERE m_scene.scene_name=?";
			strsql += " AND   m_label_text.owner_name = ?;";

		} else if (string.IsNullOrEmpty(ownerName) && string.IsNullOrEmpty(labelName)) {
			return null;
		}
				
		DebugLog(strsql);

		// Values must be bound in the order of the placeholders built above: scene first, then
		// owner if given, then label if given. Example: with ownerName null and labelName set, the
		// scene and label fill the two placeholders of the label-only query.
		qr.Execute(strsql);
		qr.Bind(sceneName);
		if (!string.IsNullOrEmpty(ownerName)) {
			qr.Bind(ownerName);
		}
		if (!string.IsNullOrEmpty(labelName)) {
			qr.Bind(labelName);
		}

		m_label_text labelText = null;
		while (qr.Step()) {
			labelText = new m_label_text(qr);
			table.Add(labelText.id, labelText);
		}
			
		qr.Release();
		return table;
	}
	
	public string getTitleText(string sceneName) {

		string retvalue = string.Empty;

		string strsql = "SELECT *" + 
						" FROM m_label_text" + 
						" LEFT OUTER JOIN m_scene ON m_label_text.scene_id = m_scene.scene_id";
			strsql += " WHERE m_scene.scene_name=?";
			strsql += " AND m_label_text.label_name = 'title';";

		qr.Execute(strsql);
		qr.Bind(sceneName);

		// When several rows match, the last one stepped wins; when none match, the empty string is
		// returned.
		while (qr.Step()) {
			retvalue = qr.GetString("label_text");
		}
			
		qr.Release();
		return retvalue;
	}
}
