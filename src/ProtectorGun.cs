/*
 * Runs a tower that trains three soldiers in fixed slots. The soldiers gather at offsets around a
 * rally flag, which starts at the nearest path node within range. Tower_Update drives
 * construction, hides the flag two seconds after it is moved, and refills each dead slot after
 * rateOfFire seconds. Soldiers report death through SoldierDead with their slot index. The slot's
 * dead flag and the soldiers' mutual companion lists are kept in step through SetSoldiers. The
 * menu's rally button starts a placement mode, which polls ClickOnArea every update until the flag
 * is placed or HideGUI cancels it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class ProtectorGun : Tower {

	public List<Soldier> soldierList;
	
	public GameObject attackFlag;
	
	/// <summary>
	/// Positions relative to the flag for slots 0, 1 and 2: upper left, upper right and below. They
	/// are passed to each soldier at creation.
	/// </summary>
	Vector3 soldierOneOffset;
	Vector3 soldierTwoOffset;
	Vector3 soldierThreeOffset;
	
	Soldier soldierOne;
	Soldier soldierTwo;
	Soldier soldierThree;

	bool hideFlag;
	float timerToHideFlag;

	/// <summary>
	/// Seconds each dead slot has waited. They count only while that slot's dead flag is set, and
	/// are reset when the soldier is recreated.
	/// </summary>
	float soldierOneTime;
	float soldierTwoTime;
	float soldierThreeTime;
	
	bool soldierOneDead;
	bool soldierTwoDead;
	bool soldierThreeDead;

	public tk2dUIItem rallyPointUIItem;
	
	
	/// <summary>
	/// The flag is placed before the soldiers exist. They are created only when construction
	/// finishes, in PGConstructing. The range collider's radius is set to areaOfAttack so the
	/// placement click test in ClickOnArea matches the tower's range.
	/// </summary>
	public override void Init(TowerData data, GameObject originalSpot, int maxUpdateLevel){
		base.Init(data, originalSpot, maxUpdateLevel);
		
		attackFlag.transform.position = FindNearestNode();
		
		soldierOneOffset = new Vector3(-0.2f, 0.2f, 0);
		soldierTwoOffset = new Vector3(0.2f, 0.2f, 0);
		soldierThreeOffset = new Vector3(0.0f, -0.2f, 0);

		(attackAreaSprite.collider2D as CircleCollider2D).radius = areaOfAttack;
	}

	void ClickOnArea(){
		bool doOnBackground = false;
		bool doOnBackgroundOfMap = false;
		if(Input.GetMouseButtonDown(0)){
			// World point under the cursor from the tk2d game camera, at depth 5. Only its x and y
			// are used for the raycast and the flag.
			Vector3 mousePosition = tk2DGameCameraReference.cameraInstance.camera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 5));
			
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D[] hits = Physics2D.RaycastAll(mousePosition, ray.direction);
			for(int i=0; i<hits.Length; i++){
				if(hits[i].collider.gameObject.layer == Constants.Layers.PATH){
					doOnBackgroundOfMap = true;
				}
				if(hits[i].collider.name == "Attack area sprite"){
					doOnBackground = true;
				}
			}
			// A click counts only if the same ray hits a path-layer collider and the tower's range
			// sprite, so the flag must land on the path inside the tower's range. Otherwise
			// placement stays open for the next click.
			if(doOnBackground && doOnBackgroundOfMap){
				// Both subscriptions are removed here so placement ends and a later HideGUI does
				// not close the area again.
				GUIManager.HideGUI -= CloseAreaToFlag;
				GameManager.Updates -= ClickOnArea;
				attackFlag.transform.position = new Vector3(mousePosition.x, mousePosition.y, ParallaxSystem.instance.GetZ(mousePosition.y));
				hideFlag = true;
				timerToHideFlag = 0;
				attackAreaSprite.gameObject.SetActive(false);
			}
		}
	}
	
	
	public override void Tower_Update(){
		
		// Started by a successful ClickOnArea. After more than 2 seconds the flag is deactivated,
		// and it shows again only when placement reopens.
		if(hideFlag){
			timerToHideFlag += Time.deltaTime;
			if(timerToHideFlag > 2){
				attackFlag.SetActive(false);
				timerToHideFlag = 0;
				hideFlag = false;
			}
		}
		
		switch(state){
			case State.Constructing:
				PGConstructing();
				break;
				
			case State.Idle:
				break;
		}
		
		// Each dead slot is refilled on its own timer, and the new soldier and its living
		// companions are then linked both ways.
		if(soldierOneDead){
			soldierOneTime += Time.deltaTime;
			if(soldierOneTime > rateOfFire){
				soldierOne = CreateSoldier(soldierOneOffset, 0);
				soldierOneTime = 0;
				soldierOneDead = false;
				SetSoldiers();
			}
		}
		if(soldierTwoDead){
			soldierTwoTime += Time.deltaTime;
			if(soldierTwoTime > rateOfFire){
				soldierTwo = CreateSoldier(soldierTwoOffset, 1);
				soldierTwoTime = 0;
				soldierTwoDead = false;
				SetSoldiers();
			}
		}
		if(soldierThreeDead){
			soldierThreeTime += Time.deltaTime;
			if(soldierThreeTime > rateOfFire){
				soldierThree = CreateSoldier(soldierThreeOffset, 2);
				soldierThreeTime = 0;
				soldierThreeDead = false;
				SetSoldiers();
			}
		}
			
		CheckIfTowerCanUpdate();
	}

	/// <summary>
	/// Each living slot's soldier is added to the companion lists of the other two. It runs after a
	/// single slot is refilled, so the new soldier learns its companions and they learn it.
	/// </summary>
	void SetSoldiers(){
		if(!soldierOneDead){
			soldierTwo.AddSoldier(soldierOne);
			soldierThree.AddSoldier(soldierOne);
		}
		if(!soldierTwoDead){
			soldierOne.AddSoldier(soldierTwo);
			soldierThree.AddSoldier(soldierTwo);
		}	
		if(!soldierThreeDead){
			soldierOne.AddSoldier(soldierThree);
			soldierTwo.AddSoldier(soldierThree);
		}
	}
	
	/// <summary>
	/// The position argument is the slot index that the soldier reports back through SoldierDead.
	/// </summary>
	Soldier CreateSoldier(Vector3 offset, int position){
		Soldier soldier = Spawner.Spawn("Soldier", transform.position, Quaternion.identity).GetComponent<Soldier>();
		soldier.Init(attackFlag.transform, offset, this, position, JsonDataManager.instance.GetSoldierData, updateModifierValue, upgradeLevel);
		
		soldierList.Add(soldier);
		
		if(UnityEngine.Random.Range(0,2) == 1){
			PlayClip(weakAttackClip);
		}else{
			PlayClip(strongAttackClip);
		}
		
		return soldier;
	}
	
	/// <summary>
	/// Keeps the closest node that is also closer than areaOfAttack, measured in the tower's z
	/// plane. If no node is in range, the result stays at x = 0, y = 0, with z taken from the
	/// parallax system for y = 0.
	/// </summary>
	Vector3 FindNearestNode(){
		Vector3 nearestNode = new Vector3();
		float distance = Mathf.Infinity;
		Vector3 nodePos = new Vector3();
		foreach(SpatialNode node in NodesParent.instance.nodes){
			nodePos = node.transform.position;
			nodePos.z = transform.position.z;
			float diff = Vector3.Distance(nodePos, this.transform.position);
			if(diff<distance && diff<areaOfAttack){
				distance = diff;
				nearestNode = nodePos;
			}
		}
		nearestNode.z = ParallaxSystem.instance.GetZ(nearestNode.y);
		return nearestNode;
	}

	/// <summary>
	/// The slot index picks which dead flag to set and which two companions drop the dead soldier.
	/// An index outside 0–2 only removes it from soldierList.
	/// </summary>
	public override void SoldierDead(int position, Soldier soldierDead){
		switch(position){
			case 0:
				soldierOneDead = true;
				soldierTwo.RemoveSoldier(soldierOne);
				soldierThree.RemoveSoldier(soldierOne);
				break;
			case 1:
				soldierTwoDead = true;
				soldierOne.RemoveSoldier(soldierTwo);
				soldierThree.RemoveSoldier(soldierTwo);
				break;
			case 2:
				soldierThreeDead = true;
				soldierOne.RemoveSoldier(soldierThree);
				soldierTwo.RemoveSoldier(soldierThree);
				break;
		}
		soldierList.Remove(soldierDead);
	}
	
	
	void PGConstructing(){
		timer += Time.deltaTime;
		// The bar fills with build progress: timer 1 of timeToBuild 4 clips it to a width of 0.25.
		constructingBar.ClipRect = new Rect (0f, 0f, timer / timeToBuild, 1f);
		if (timer > timeToBuild) {
			baseSprite.SetSprite (towerData.baseSprite);
			constructingBar.gameObject.SetActive (false);
			baseSprite.gameObject.SetActive (true);
			state = State.Idle;
			timer = 0;
			
			soldierOne = CreateSoldier(soldierOneOffset,0);
			soldierTwo = CreateSoldier(soldierTwoOffset,1);
			soldierThree = CreateSoldier(soldierThreeOffset,2);
			
			// All six links are made directly because every slot is alive at this point.
			soldierTwo.AddSoldier(soldierOne);
			soldierThree.AddSoldier(soldierOne);
			soldierOne.AddSoldier(soldierTwo);
			soldierThree.AddSoldier(soldierTwo);
			soldierOne.AddSoldier(soldierThree);
			soldierTwo.AddSoldier(soldierThree);
		}
	}
	
	public override void Click(){
		// Opening first fires HideGUI so other open menus close, then subscribes Click so that the
		// next HideGUI closes this menu by toggling it.
		if(!openMenu){
			if(GUIManager.HideGUI != null){
				GUIManager.HideGUI();
			}
			GUIManager.HideGUI += Click;
			ShowTowersGUIToCreate();
			
			if(GameManager.instance.Coins == 0){
				coins = -1;
			}
			
			openMenu = true;
		}else if(openMenu){
			GUIManager.HideGUI -= Click;
			openMenu = false;
			HideTowersGUIToCreate();
		}
	}

	/// <summary>
	/// Removing the children's iTween components stops any running tweens before the hide starts.
	/// onTransition blocks OnChildClick until EndOfTransition clears it.
	/// </summary>
	void CloseMenu(){
		foreach(iTween itween in GetComponentsInChildren<iTween>()){
			Destroy(itween);
		}
		
		openMenu = false;
		onTransition = true;
		
		HideTowersGUIToCreate();

		GUIManager.HideGUI -= Click;
	}
	
	public override void ShowTowersGUIToCreate(){
		base.ShowTowersGUIToCreate();
		
		rallyPointUIItem.OnClickUIItem += OnChildClick;
	}
	
	void CloseAreaToFlag(){
		GUIManager.HideGUI -= CloseAreaToFlag;
		GameManager.Updates -= ClickOnArea;
		attackAreaSprite.gameObject.SetActive(false);
		attackFlag.SetActive(false);
	}
	
	/// <summary>
	/// Shows the placement area and starts polling ClickOnArea; any HideGUI call cancels placement
	/// through CloseAreaToFlag.
	/// </summary>
	void OpenAreaToFlag(){
		attackAreaSprite.gameObject.SetActive(true);
		attackFlag.SetActive(true);
		GUIManager.HideGUI += CloseAreaToFlag;
		GameManager.Updates += ClickOnArea;
	}
	
	public override void HideTowersGUIToCreate(){
		base.HideTowersGUIToCreate();
		rallyPointUIItem.OnClickUIItem -= OnChildClick;
		
	}

	/// <summary>
	/// Deactivates the menu object only if no reopen happened during the transition.
	/// </summary>
	void EndOfTransition(){
		onTransition = false;
		if(!openMenu){
			menuGO.SetActive(false);
		}
	}
		
	/// <summary>
	/// Dead slots are filled at once on upgrade without waiting for their timers, and each new
	/// soldier is linked with its companions. Then every soldier in the list gets the new upgrade
	/// level.
	/// </summary>
	public override void UpgradeTower(){
		base.UpgradeTower();
		
		baseSprite.SetSprite(towerData.upgrades[upgradeLevel].sprite);
		(attackAreaSprite.collider2D as CircleCollider2D).radius = areaOfAttack;
		
		if(soldierOneDead){
			soldierOne = CreateSoldier(soldierOneOffset, 0);
			soldierOneTime = 0;
			soldierOneDead = false;
			SetSoldiers();
		}
		if(soldierTwoDead){
			soldierTwo = CreateSoldier(soldierTwoOffset, 1);
			soldierTwoTime = 0;
			soldierTwoDead = false;
			SetSoldiers();
		}
		if(soldierThreeDead){
			soldierThree = CreateSoldier(soldierThreeOffset, 2);
			soldierThreeTime = 0;
			soldierThreeDead = false;
			SetSoldiers();
		}
		foreach(Soldier soldier in soldierList){
			soldier.UpgradeSoldier(upgradeLevel, updateModifierValue);
		}
	}
	
	public override void RefundTower(){
		base.RefundTower();
		// Each tracked soldier is also refunded, so the living soldiers are handled along with the
		// tower.
		foreach(Soldier soldier in soldierList){
			soldier.RefundTower();
		}
	}
	
	public override void OnChildClick(tk2dUIItem item){
		if(onTransition){
			return;
		}
		
		// Update needs two presses. The first selects and shows the next level's range preview,
		// sized as areaOfAttack times the next upgrade's modifier. The second upgrades and closes
		// the menu.
		if(item.name == "Update"){
			if(selected){
				
					confirmTick.SetActive(false);
					upgradeAreaSprite.gameObject.SetActive(false);
					attackAreaSprite.gameObject.SetActive(false);
					UpgradeTower();
					Click();
			}else{
				selected = true;
				upgradeAreaSprite.gameObject.SetActive(true);
				attackAreaSprite.gameObject.SetActive(true);
				upgradeAreaSprite.scale = Vector3.one*towerData.areaOfAttack*towerData.upgrades[upgradeLevel+1].modifier;
				confirmTick.SetActive(true);
			}
		}else if(item.name == "Refund"){
				RefundTower();
		}else if(item.name == "RallyFlag"){
			// The menu is closed before placement opens, so the rally flag can be placed with no
			// menu in the way.
			CloseMenu();
			OpenAreaToFlag();
		}
	}	
}
