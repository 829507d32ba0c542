/*
 * Turns wave data into a queue of enemy batches and spawns one batch at a time from the game
 * manager's update event. CreateWave shuffles each subwave type into waveList in random order, in
 * chunks no larger than that type's group size. CreateWaveUpdate spawns the head batch once its
 * timer passes a random delay, then drops the batch from the queue. Pause and Resume detach and
 * reattach that handler, so the timer stands still while paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EnemiesFactory : MonoBehaviour
{
    /// <summary>
    /// One entry is picked at random per batch, so a whole batch shares one start node.
    /// </summary>
    public SpatialNode[] firstNodes;
    public float startRadio;
    Enemy currentEnemy;
    public List<FactorySubGroup> waveList;
    public List<Enemy> enemiesAlives;
    float timer;
    float timeToWait;

    /// <summary>
    /// One spawn batch: an enemy type name and how many of it appear together.
    /// </summary>
    public class FactorySubGroup
    {
        public string type;
        public int quantity;
    }
    // Use this for initialization
    void Start()
    {
        waveList = new List<FactorySubGroup>();
        enemiesAlives = new List<Enemy>();
        GameManager.Pause += Pause;
        GameManager.Resume += Resume;
        GameManager.Updates += CreateWaveUpdate;
    }

    void OnDestroy()
    {
        GameManager.Pause -= Pause;
        GameManager.Resume -= Resume;
        GameManager.Updates -= CreateWaveUpdate;
    }
    /// <summary>
    /// Appends to waveList without clearing it. For quantity 5 and groups 2, the chunks are 2, 2
    /// and 1.
    /// </summary>
    public void CreateWave(WaveData wave)
    {
        int[] typesCntArray = new int[wave.subwaveData.Count];
        bool[] typesCntArrayGroup = new bool[wave.subwaveData.Count];
        bool allTypesPassed = false;
        while (!allTypesPassed)
        {

            int nextType = UnityEngine.Random.Range(0, wave.subwaveData.Count);

            if (typesCntArray[nextType] < wave.subwaveData[nextType].quantity)
            {
                FactorySubGroup f = new FactorySubGroup();
                f.type = wave.subwaveData[nextType].type;
                int groups = wave.subwaveData[nextType].groups;
                // Trims the last chunk so the running total never passes quantity.
                if ((groups + typesCntArray[nextType]) > wave.subwaveData[nextType].quantity)
                    groups = wave.subwaveData[nextType].quantity - typesCntArray[nextType];
                f.quantity = groups;
                typesCntArray[nextType] += groups;
                waveList.Add(f);
            }
            else
            {
                // A type counts as done only when it is drawn again after its quantity is used up,
                // so the loop runs until each type has had such a draw.
                typesCntArrayGroup[nextType] = true;
            }
            if (areAllTrue(typesCntArrayGroup))
                allTypesPassed = true;
        }

    }

    void Pause()
    {
        GameManager.Updates -= CreateWaveUpdate;
    }

    void Resume()
    {
        GameManager.Updates += CreateWaveUpdate;
    }

    SpatialNode GetFirstNode()
    {
        int lane =UnityEngine.Random.Range(0, firstNodes.Length);
        return firstNodes[lane];
    }

    void CreateWaveUpdate()
    {
        if (waveList.Count > 0)
        {
            // timeToWait starts at zero, so the first queued batch spawns on the first tick with
            // positive deltaTime.
            timer += Time.deltaTime;
            if (timer > timeToWait)
            {
                SpatialNode lastNode = GetFirstNode();
                for (int i = 0; i < waveList[0].quantity; i++)
                {
                    currentEnemy = Spawner.Spawn(waveList[0].type.ToString(), GetInitialVector(lastNode), Quaternion.identity).GetComponent<Enemy>();
                    currentEnemy.Init(lastNode, this, JsonDataManager.instance.GetEnemyData(waveList[0].type.ToString()));
                    enemiesAlives.Add(currentEnemy);
                }
                timer = 0;
                // The integer overload excludes its upper bound, so the delay is 3, 4 or 5
                // seconds.
                timeToWait = UnityEngine.Random.Range(3, 6);
                waveList.RemoveAt(0);

            }
        }
    }

    /// <summary>
    /// Returns true for an empty array.
    /// </summary>
    bool areAllTrue(bool[] array)
    {
        foreach (bool b in array)
            if (!b)
                return false;

        return true;
    }

    Vector3 GetInitialVector(SpatialNode original)
    {
        Vector3 newStartNode = new Vector3();
        newStartNode.z = original.transform.position.z;
        // The x and y offsets lie within plus or minus pathWidth. z always stays at the node's depth.
        newStartNode.x = original.transform.position.x + original.pathWidth * UnityEngine.Random.value * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
        newStartNode.y = original.transform.position.y + original.pathWidth * UnityEngine.Random.value * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);

        
        // Retries random points until none overlaps a collider in the given layer mask. After
        // about a hundred failures it returns the last point anyway.
        Collider[] collider=  Physics.OverlapSphere(newStartNode, 0.2f,  8704);
        int breakParam = 0;
        while (collider.Length > 0)
        {
            breakParam++;
            newStartNode = new Vector3();
            newStartNode.z = original.transform.position.z;
            newStartNode.x = original.transform.position.x + original.pathWidth * UnityEngine.Random.value * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
            newStartNode.y = original.transform.position.y + original.pathWidth * UnityEngine.Random.value * (UnityEngine.Random.Range(0, 2) == 0 ? -1 : 1);
            collider = Physics.OverlapSphere(newStartNode, 0.2f, 8704);
            if (breakParam > 100)
                break;
        }
        return newStartNode;
    }
}
