/*
 * Holds several enemy variants as children. Each time it is enabled, it activates only the child
 * whose object name equals Name, moves that child to the local origin and stores it as controller.
 * Guns under it, including inactive ones, are initialised once in Awake. A revive event from
 * RaceLogic kills the current controller.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class EnemyConstructor : MonoBehaviour {

    public string Name = "Dcr_Enemy_01";

    List<EnemyController> _childs = new List<EnemyController>();
    List<EnemyController> Childs {
        get {
            // Built on first access and then cached, so children added after that are not picked
            // up.
            if (_childs.Count == 0) {
                for (int i=0;i< transform.childCount; i++) {
                    _childs.Add(transform.GetChild(i).gameObject.GetComponent<EnemyController>());
                }
            }
            return _childs;
        }
    }

    public EnemyController controller;

    void Awake()
    {
        Init();
    }

    public void Start()
    {
        RaceLogic.instance.reviveEvent += DestroyEnemy;
    }

    public void DestroyEnemy()
    {
        if (controller != null) 
        {
            controller.Death();
        }
    }

    void Init()
    {
        List<EnemyGun> guns = gameObject.GetComponentsInChildren<EnemyGun>(true).ToList();
        for (int i=0;i<guns.Count;i++) 
        {
            guns[i].Init();
        }
    }

    void OnEnable()
    {
        for (int i = 0; i < Childs.Count; i++) 
        {
            if (Childs[i].name == Name) 
            {
                Childs[i].gameObject.SetActive(true);
                Childs[i].transform.localPosition = Vector2.zero;
                controller = Childs[i];
            } 
            else 
            {
                Childs[i].gameObject.SetActive(false);
            }
        }
    }

}
