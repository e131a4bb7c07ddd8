/*
 * Builds a side-scrolling level by appending patterns end to end ahead of the camera and feeding
 * their contents to one generator per kind of object. Init creates the generator children.
 * BuildLevel picks the first pattern for a Trip or TripEndless scene and enables Update, which
 * appends the next pattern whenever the camera's right edge comes within 100 units of
 * lastPosition. Each appended pattern is cloned, shifted to lastPosition and recorded in
 * levelPatterns with its world span. DistanceWithoutBonusAndLoop uses that list to discount bonus,
 * tutorial and looped stretches, and adds back the length of boss patterns that were left out.
 * Endless runs replace authored enemies with ones placed from EndlessAIs settings.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Game;
using GameNode;

public class LevelGenerator : MonoBehaviour {
	//LEVEL_DATA
	public string currentPattern = "Pattern_Pat_main_01";
	/// <summary>
	/// One entry per appended pattern, in append order, holding its world x span.
	/// </summary>
	public List<GeneratedLevelPatterns> levelPatterns = new List<GeneratedLevelPatterns>();

	public Camera followCamera;
	public EnemyHolder enemyHolder;
	/// <summary>
	/// World start of the first pattern; BuildLevel shifts it 15000 along x for endless runs.
	/// </summary>
	public Vector2 startDX = new Vector2(-80, 0f);
	public LevelNode levelNode;/*pattern's names*/
	public LevelNode endlessLevelNode;
	public List<PatternNode> allPatterns;
	public bool patternIsLooped;
	private bool bonusPatternUsed;

	Transform transformCamera;
	
	/// <summary>
	/// World end point of the last ground of the most recently appended pattern; the next pattern
	/// is offset by it.
	/// </summary>
	private Vector2 lastPosition = Vector2.zero;
	private Scene levelType = Scene.Trip;

	/// <summary>
	/// Names of boss enemies, filled for endless runs so that GenerateEnemiesOnPattern can limit
	/// each pattern to one boss.
	/// </summary>
	private List<string> bossesNames = new List<string>();
	EndlessAIs endlessAis;
 
	#region Generators

	GroundGenerator ground;
	DecorGenerator decor;
	CollectibleGenerator collectible;
	ObjectGenerator simpleObjects;
	EnemyGenerator enemies;
	TriggerGenerator triggers;
	OtherPrefabsGenerator prefabGenerator;

	#endregion
	
	/// <summary>
	/// These start as empty delegates so SetLoopPattern can invoke them without a null check.
	/// </summary>
	public static System.Action OnDistancePaused = () => {};
	public static System.Action OnDistanceResumed = () => {};

	static LevelGenerator instance = null;

	void OnEnable(){
		instance = this;
	}

	void OnDisable(){
		instance = null;
	}

	void Start(){
		// Keeps Update from running before BuildLevel sets enabled. Disabling also runs OnDisable,
		// so instance is null and the static helpers do nothing until then.
		enabled = false;
	}

	public static void SetLoopPattern(bool loop){
		if(!instance)
			return;
		
		instance.patternIsLooped = loop;

		if(loop){
			OnDistancePaused();
		}else{
			OnDistanceResumed();
		}
	}

	public static float DistanceWithoutBonusAndLoop(float realPosition){
		if(!instance)
			return realPosition;

		return instance.CountDistanceWithoutBonusAndLoop(realPosition);
	}

	private float CountDistanceWithoutBonusAndLoop(float realPosition){
		float bonusDistance = 0f;
		// Only skipped patterns count. A position inside one subtracts the part already covered,
		// and a position past it subtracts its whole width ds. For a skipped span from 1000 to
		// 1600, position 1200 subtracts 200 and returns 1000, while position 2000 subtracts 600
		// and returns 1400, each plus skippedBossesDistance. Positions exactly at minX or maxX
		// subtract nothing.
		for(int i=levelPatterns.Count-1;i>=0;i--){
			if(levelPatterns[i].isSkipped){
				if(realPosition <levelPatterns[i].maxX && realPosition > levelPatterns[i].minX){
					bonusDistance += realPosition - levelPatterns[i].minX;
				}else if(realPosition > levelPatterns[i].maxX){
					bonusDistance += levelPatterns[i].ds;
				}
			}
		}

		return realPosition - bonusDistance + skippedBossesDistance;
	}

	public void Init(
		bool useGround = true, 
		bool useDecor = true, 
		bool useCollectible = true, 
		bool useObjects = true, 
		bool useTriggers = true, 
		bool useEnemies = true, 
		bool usePrefabs = true){

		if(followCamera==null)
			followCamera = Camera.main;

		// Each generator is created only once, so calling Init again only adds kinds that were
		// switched off before. The two numbers passed to Init are the generator's distance and its
		// pool size.
		if(useGround && ground==null){
			var go = new GameObject("_ground");
			go.transform.parent = transform;
			ground = go.AddComponent<GroundGenerator>();

			var obj = Resources.Load("Ground") as GameObject;
			ground.Init(go.transform, obj, followCamera, 100, 20);
		}/*--USE_GROUND--*/
		
		if(useDecor && decor == null){
			var go = new GameObject("_decor");
			go.transform.parent = transform;
			decor = go.AddComponent<DecorGenerator>();

			var dcr = Resources.Load ("Object_Decor") as GameObject;
			decor.Init(go.transform, dcr, followCamera, 40f, 20);
		}/*--USE_DECOR--*/
		
		if(useCollectible && collectible==null){
			var go = new GameObject("_collectible");
			go.transform.parent = transform;
			collectible = go.AddComponent<CollectibleGenerator>();
			
			var obj = Resources.Load("Object_Collectible") as GameObject;
			collectible.Init(go.transform, obj, followCamera, 20, 40);
		}/*--USE_COLLECTIBLE--*/
		
		if(useObjects && simpleObjects==null){
			var go = new GameObject("_simpleObjects");
			go.transform.parent = transform;
			simpleObjects = go.AddComponent<ObjectGenerator>();
			
			var obj = Resources.Load("Object_Dynamic") as GameObject;
			simpleObjects.Init(go.transform, obj, followCamera, 40, 20);
		}/*--USE_OBJECTS--*/

		if(useTriggers && triggers==null){
			var go = new GameObject("_triggers");
			go.transform.parent = transform;
			triggers = go.AddComponent<TriggerGenerator>();
			
			var obj = Resources.Load("Object_Trigger") as GameObject;
			triggers.Init(go.transform, obj, followCamera, 20f, 5);
		}/*--USE_TRIGGERS--*/
		
		if(useEnemies && enemies==null){
			var go = new GameObject("_enemies");
			go.transform.parent = transform;
			enemies = go.AddComponent<EnemyGenerator>();
			enemies.InitCustom(go.transform, followCamera, 50f, 10, enemyHolder.allEnemies.ToArray());
		}/*--USE_ENEMIES--*/

		if(usePrefabs && prefabGenerator==null){
			var go = new GameObject("_prefabs");
			go.transform.parent = transform;
			prefabGenerator = go.AddComponent<OtherPrefabsGenerator>();
			prefabGenerator.InitCustom(go.transform, followCamera, 20f, 5, new string[]{"Dcr_Bonus_Candy"});
		}/*--USE_PREFABS--*/
	}

	public void InitEnemies(){
		if(enemies){
			enemies.EnemyesEvents(enemyHolder.allEnemies.ToArray());
		}
	}
	
	public float BuildLevel(Scene type){
		transformCamera = followCamera.transform;
		lastPosition = startDX;
		
		// Counted before the first name is removed below, since GetLevelDistance walks
		// levelNode.patternNames.
		float distance = GetLevelDistance();
		
		string pattern = string.Empty;

		levelType = type;
		switch(type){
			case Scene.Trip: 
				pattern = levelNode.patternNames[0];
				levelNode.patternNames.RemoveAt(0);
				break;
			case Scene.TripEndless: 
				pattern = endlessLevelNode.patternNames[0];
				endlessLevelNode.patternNames.RemoveAt(0);
				// This 15000 shift pairs with the 15000 that GenerateEnemiesOnPattern subtracts
				// before comparing x with EndlessAIs areas, which are given in thousands.
				startDX = lastPosition = startDX + Vector2.right*15000;
				endlessAis = XML.Deserialize<EndlessAIs>(Resources.Load<TextAsset>("EndlessAIs").text);
				enemyHolder.allEnemies.FindAll(ec => ec.Type == EnemyController.enemyType.bossEnemy).
					ForEach(ec => bossesNames.Add(ec.gameObject.name));
				SortRandomPatterns();
				break;
		}

		AddPatternToLevel(pattern);

		FBAvatarSpawner.Create();
		enabled = true;
		return distance;
	}

	void Update(){
		// Appends a pattern when lastPosition.x is less than 100 beyond the camera's right edge,
		// which is camera x plus aspect times orthographicSize. For example, camera x 500, aspect
		// 1.5 and size 100 put the edge at 650, so a lastPosition.x of 740 triggers one append
		// this frame.
		if(lastPosition.x - transformCamera.position.x - followCamera.aspect*followCamera.orthographicSize < 100){
			AddPatternToLevel(getNextPatternName());
		}
	}

	string getNextPatternName(){
		string patternName = string.Empty;
		switch(levelType){
			case Scene.Trip: 
				// A random platform pattern is inserted at most once per level, while not looping,
				// once the built end passes Progress.statistics.distanceMaxReached and that value
				// exceeds 500.
				if(!bonusPatternUsed && !patternIsLooped){
					if(lastPosition.x > Progress.statistics.distanceMaxReached && Progress.statistics.distanceMaxReached > 500){
						patternName = InsertBonusPattern();
					}

					if(!string.IsNullOrEmpty(patternName)){
						bonusPatternUsed = true;
						break;
					}
				}
				
				if(patternIsLooped){
					patternName = currentPattern;
				}else{
					patternName = levelNode.patternNames[0];
					levelNode.patternNames.RemoveAt(0);
					// Once the race tutorial has been shown, tutorial patterns are dropped by
					// recursing to the next name; otherwise the tutorial repeats because looping
					// is turned on.
					if(patternName.ToLower().Contains("tutorial")){
						if(Progress.tutorial.isRaceShown){
							return getNextPatternName();
						}else{
							patternIsLooped = true;
						}
					}

					// While bossesSkipped is below Progress.game.bossLevel, this pattern is
					// replaced by the next name and its end x, in its own coordinates, is added to
					// skippedBossesDistance. Every occurrence increments bossesSkipped.
					if(patternName.Equals("Pattern_Pat_sentiel_05")){
						if(bossesSkipped < Progress.game.bossLevel){
							var pattern = allPatterns.Find(p=>p.name == patternName);
							skippedBossesDistance += pattern.grounds[pattern.grounds.Count-1].position.x + pattern.grounds[pattern.grounds.Count-1].P3.x;
							patternName = levelNode.patternNames[0];
							levelNode.patternNames.RemoveAt(0);
						}
						bossesSkipped++;
					}
				}
				break;
			case Scene.TripEndless:
				// Moves the front name to the back, so endless runs cycle through the shuffled
				// patterns forever; the list must not be empty.
				patternName = endlessLevelNode.patternNames[0];
				endlessLevelNode.patternNames.RemoveAt(0);
				endlessLevelNode.patternNames.Add(patternName);
				break;
		}
		
		currentPattern = patternName;
		return patternName;
	}
	float skippedBossesDistance;
	int bossesSkipped;

	float GetLevelDistance(){
		// Starts at startDX.x and adds each non-tutorial pattern's width, its last ground's end
		// minus its first ground's x. For example, grounds at 0 and 400 with a last P3.x of 200
		// add 600.
		float d = startDX.x;
		for(int i=0;i<levelNode.patternNames.Count;i++){
			if(levelNode.patternNames[i].ToLower().Contains("tutorial"))
				continue;
			
			var p = allPatterns.Find(n => n.name.Equals(levelNode.patternNames[i]));
			d += p.grounds[p.grounds.Count-1].position.x + p.grounds[p.grounds.Count-1].P3.x - p.grounds[0].position.x;
		}
		return d;
	}

	/// <summary>
	/// Returns a random pattern whose name contains "platform", or an empty string when there is
	/// none, which leaves the caller on the normal sequence.
	/// </summary>
	string InsertBonusPattern(){
		List<string> names = new List<string>();
		foreach(var pattern in allPatterns){
			if(pattern.name.ToLower().Contains("platform")){
				names.Add(pattern.name);
			}
		}
		if(names.Count == 0)
			return string.Empty;
		System.Random rnd = new System.Random();
		return names[rnd.Next(0, names.Count)];
	}
	

	/// <summary>
	/// Fisher–Yates shuffle: each step swaps the last unshuffled slot with a random slot at or
	/// below it.
	/// </summary>
	void SortRandomPatterns(){
		System.Random rnd = new System.Random();
		int nameCount = endlessLevelNode.patternNames.Count;
		while(nameCount>1){
			nameCount--;
			int poss = rnd.Next(nameCount + 1);
			string tmp = endlessLevelNode.patternNames[poss];
			endlessLevelNode.patternNames[poss] = endlessLevelNode.patternNames[nameCount];
			endlessLevelNode.patternNames[nameCount] = tmp;
		}
	}

	void AddPatternToLevel(string name){
		// GetNewPattern also advances lastPosition to this pattern's end.
		var pattern = GetNewPattern(name);
		if(ground){
			ground.AddObjects(pattern.grounds);
		}
		if(decor){
			decor.AddObjects(pattern.decors);
		}
		if(collectible){
			collectible.AddObjects(pattern.collectibles);
		}
		if(simpleObjects){
			simpleObjects.AddObjects(pattern.objects);
		}
		if(triggers){
			triggers.AddObjects(pattern.triggers);
		}
		if(prefabGenerator){
			prefabGenerator.AddObjects(pattern.otherPrefabs);
		}
		levelPatterns.Add(new GeneratedLevelPatterns(
			name,
			pattern.grounds[0].position.x,
			pattern.grounds[pattern.grounds.Count-1].position.x+pattern.grounds[pattern.grounds.Count-1].P3.x));

		// Endless runs get generated enemies; normal runs use the pattern's own enemies unless
		// looping.
		if(levelType == Scene.TripEndless){
			if(enemies){
				enemies.AddObjects(GenerateEnemiesOnPattern(pattern.grounds));
			}
		}else if(!patternIsLooped && enemies){
			enemies.AddObjects(pattern.enemies);
		}
		// Looped, platform and tutorial patterns are flagged so DistanceWithoutBonusAndLoop leaves
		// their span out.
		if(patternIsLooped || name.ToLower().Contains("platform") || name.ToLower().Contains("tutorial")){
			levelPatterns[levelPatterns.Count-1].isSkipped = true;
		}
	}

	PatternNode GetNewPattern(string name){
		var pattern = allPatterns.Find(p=>p.name.Equals(name));
		if(pattern == null){
			Debug.LogError("Error! Not found pattern "+name);
			return new PatternNode();
		}
		var pt = pattern.Clone();
		pt.grounds.ForEach(node => {
			node.position += lastPosition;
		});
		pt.decors.ForEach(node => {
			node.position += lastPosition;
		});
		pt.collectibles.ForEach(node => {
			node.position += lastPosition;
		});
		pt.enemies.ForEach(node => {
			node.position += lastPosition;
		});
		pt.objects.ForEach(node => {
			node.position += lastPosition;
			// Decor nested under objects has its own position and is shifted as well.
			node.decors.ForEach(deco => {
				deco.position += lastPosition;
			});
		});
		pt.triggers.ForEach(node => {
			node.position += lastPosition;
		});
		pt.otherPrefabs.ForEach(node => {
			node.position += lastPosition;
		});
		// The next pattern starts where this one's last ground ends, because lastPosition is added
		// to all of its positions.
		lastPosition = pt.grounds[pt.grounds.Count-1].position + pt.grounds[pt.grounds.Count-1].P3;
		return pt;
	}

	List<EnemyNode> GenerateEnemiesOnPattern(List<GroundNode> groundList){
		List<GroundNode> tmp = new List<GroundNode>();
		foreach(var p in groundList){
			tmp.Add(p.Clone());
		}
		
		float minX = groundList[0].position.x;
		float maxX = groundList[groundList.Count-1].position.x+groundList[groundList.Count-1].P3.x;

		List<EnemyNode> enList = new List<EnemyNode>();
		System.Random rnd = new System.Random();

		//max per distance
		var maxpDist = endlessAis.maxPerDistance.Find(n=> maxX-15000 <= n.Area.y*1000);
		int maxp = maxpDist!=null ? maxpDist.MaxCount : 100;

		List<EndlessAISettings> aiSettings = new List<EndlessAISettings>();
		// Only settings whose area, in thousands, strictly contains the whole pattern span are
		// candidates; if there are none, no enemies are placed.
		aiSettings.AddRange(endlessAis.settings.FindAll(n=> minX-15000 > n.Area.x*1000 && maxX-15000 < n.Area.y*1000));

		bool notIncludeBossCurrPattern = false;
		// Places one enemy per maxp step from the pattern start. For example, a span from 15000 to
		// 16200 with maxp 300 places enemies at minX 15000, 15300, 15600 and 15900.
		while(minX < maxX && aiSettings.Count>0){
			var ai = aiSettings[rnd.Next(0,aiSettings.Count)];
			// After one boss is picked, a later boss pick removes all bosses from the candidates,
			// so a pattern holds at most one boss.
			if(notIncludeBossCurrPattern && bossesNames.Contains(ai.AIName)){
				aiSettings.RemoveAll(n => bossesNames.Contains(n.AIName));
				continue;
			}
				
			var tenm = new EnemyNode();
			tenm.name = ai.AIName;
			/*---add cordinates on pattern---*/
			var gnode = getNearestGround(tmp, minX);
			// Samples the ground curve at a random t from 0.10 to 0.89, relative to the segment
			// start, then lifts the point by 10 units, or by 20 for the two named enemies.
			Vector2 bezier = getBezierCoordinates(
										Vector2.zero, 
                                        gnode.P1, 
                                        gnode.P2, 
                                        gnode.P3, 
                                        rnd.Next(10,90)/100f);

			tenm.position = bezier + gnode.position + Vector2.up*10 + 
								((tenm.name.Equals("Dcr_Enemy_02") || tenm.name.Equals("Dcr_Senti_01"))? Vector2.up*10 : Vector2.zero);
			/*--multip--*/
			tenm.healthMultipl = ai.HealthMultiplier;
			tenm.damageMultipl = ai.DamageMultiplier;
			enList.Add(tenm);

			if(bossesNames.Contains(ai.AIName)){
				notIncludeBossCurrPattern = true;
			}
			minX += maxp;
		}

		enList.Sort(new PositionComparer());
		return enList;
	}

	/// <summary>
	/// Returns the first node whose open x span contains the position, or falls back to the first
	/// node.
	/// </summary>
	GroundNode getNearestGround(List<GroundNode> nodes, float realPosition){
		for(int i=0;i<nodes.Count;i++){
			if(realPosition > nodes[i].position.x && realPosition < nodes[i].position.x + nodes[i].P3.x){
				return nodes[i];
			}
		}
		return nodes[0];
	}

	Vector2 getBezierCoordinates( Vector2 pP0, Vector2 pP1, Vector2 pP2, Vector2 pP3, float pPercentages) {
        return getBezierCoordinates(pP0.x, pP0.y, pP1.x, pP1.y, pP2.x, pP2.y, pP3.x, pP3.y, pPercentages);
    }
    
    /// <summary>
    /// Cubic Bezier in Bernstein form, with weights (1-t)^3, 3t(1-t)^2, 3t^2(1-t) and t^3; at t 0.5
    /// they are 0.125, 0.375, 0.375 and 0.125.
    /// </summary>
    Vector2 getBezierCoordinates(
        float pX0, float pY0, float pX1, float pY1, float pX2, float pY2, float pX3, float pY3, float pPercentages) {
        float tT = pPercentages;
        float tOneMinusT = (1 - tT);
        float tTT = tT * tT;
        float tOneMinusTOneMinusT = tOneMinusT * tOneMinusT;
        float tOneMinusTOneMinusTOneMinusT = tOneMinusTOneMinusT * tOneMinusT;
        float tTTT = tTT * tT;
        float tTTimesTBy3 = tTT * 3;
        float tByOneMinusTOneMinusT = tT * tOneMinusTOneMinusT;
        
        var tXPos =  tOneMinusTOneMinusTOneMinusT * pX0 + 3 * tByOneMinusTOneMinusT * pX1
                    + tTTimesTBy3 * tOneMinusT * pX2 + tTTT * pX3;
        var tYPos =  tOneMinusTOneMinusTOneMinusT * pY0 + 3 * tByOneMinusTOneMinusT * pY1
                    + tTTimesTBy3 * tOneMinusT * pY2 + tTTT * pY3;

        return new Vector2(tXPos, tYPos);

    }

	[Serializable]
	public class GeneratedLevelPatterns{
		public string name;
		public float minX;
		public float maxX;
		public bool isSkipped;

		public float ds{
			get{
				return maxX-minX;
			}
		}

		public GeneratedLevelPatterns(string name, float minX, float maxX, bool isSkipped = false){
			this.name = name;
			this.minX = minX;
			this.maxX = maxX;
			this.isSkipped = isSkipped;
		}
	}
}
