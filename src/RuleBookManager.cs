using UnityEngine;

/// <summary>
/// The rule book panel, loaded once at boot and kept across scenes. Its entries fill the detail
/// view with the stats of the enemy or tower clicked.
/// </summary>
public class RuleBookManager : MonoBehaviour {
	
	public static RuleBookManager instance;
	
	public GameObject ruleBookParent;
	
	public tk2dSprite largeIcon;
	public tk2dTextMesh nameText;
	public tk2dTextMesh descriptionText;
	public tk2dTextMesh heartText;
	public tk2dTextMesh attackText;
	public tk2dTextMesh speedText;
	public GameObject flyMark;
	
	void Awake(){
		GameObject root = RootObject();
		if (instance == null){
			instance = this;
			DontDestroyOnLoad(root);
		}else if (instance != this){
			Destroy(root);
			return;
		}
		
		// The book stays closed until the main menu opens it.
		ruleBookParent.SetActive(false);
	}
	
	void OnDestroy(){
		if (instance == this){
			instance = null;
		}
	}
	
	GameObject RootObject(){
		Transform root = transform;
		while (root.parent != null){
			root = root.parent;
		}
		return root.gameObject;
	}
	
	/// <summary>
	/// Activating the panel lets every entry refresh its lock and new label in OnEnable.
	/// </summary>
	public void ShowRuleBook(){
		ruleBookParent.SetActive(true);
	}
	
	public void SetEnemyInfo(string largeIconName, string _name, string description, float heart, float attack, float speed, bool fly){
		SetInfo(largeIconName, _name, description, heart, attack, speed);
		flyMark.SetActive(fly);
	}
	
	public void SetTowerInfo(string largeIconName, string _name, string description, float heart, float attack, float speed){
		SetInfo(largeIconName, _name, description, heart, attack, speed);
		flyMark.SetActive(false);
	}
	
	void SetInfo(string largeIconName, string _name, string description, float heart, float attack, float speed){
		largeIcon.SetSprite(largeIconName);
		nameText.text			= _name;
		descriptionText.text	= description;
		heartText.text			= heart + string.Empty;
		attackText.text			= attack + string.Empty;
		speedText.text			= speed + string.Empty;
	}
	
	void Button_CloseRuleBook(){
		SoundManager.instance.PlaySound("Button Click 1");
		ruleBookParent.SetActive(false);
	}
}
