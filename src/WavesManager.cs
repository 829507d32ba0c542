/*
 * Loads a level's waves from JSON and releases them over time through an EnemiesFactory. Start
 * parses the level TextAsset, reads the block named after the chosen difficulty, sets the starting
 * coins and builds one WaveData per wave. It then hooks WavesUpdate, Pause and Resume to
 * GameManager's events, and OnDestroy removes them. WavesUpdate counts time and creates the first
 * wave after initialTimeForFirstWave and each later wave after the previous wave's timeToNextWave.
 * It declares victory once every wave has been sent and no enemy is left.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class WavesManager : MonoBehaviour
{
    public TextAsset level;
    public EnemiesFactory factory;

    public List<WaveData> wavesList;

    public enum Difficult
    {
        easy,
        medium,
        hard
    }

    /// <summary>
    /// Its enum name, easy, medium or hard, is the JSON key read in Start.
    /// </summary>
    public Difficult difficult;

    float timeToNextWave;
    float timer;

    int currentWave;
    int wavesInThisLevel;

    public float initialTimeForFirstWave = 1;

    bool gameStarted;

    void Start()
    {
        JSONNode rawData = JSON.Parse(level.text);

        string difficultStr = difficult.ToString();

        wavesList = new List<WaveData>();

        // The starting coins come from the difficulty's initialCoins field and replace
        // GameManager's current coin count.
        GameManager.instance.Coins = int.Parse(rawData[difficultStr]["initialCoins"]);

        for (int waveCount = 0; waveCount < rawData[difficultStr]["waves"].Count; waveCount++)
        {
            WaveData waveData = new WaveData();

            int lastEntry = 0;
            // Every entry but the wave's final {timeToNextWave} one is a sub-wave.
            for (int subWaveCount = 0; subWaveCount < rawData[difficultStr]["waves"][waveCount].Count - 1; subWaveCount++)
            {
                WaveData.SubWaveData subWaveData = new WaveData.SubWaveData();

                subWaveData.type = rawData[difficultStr]["waves"][waveCount][subWaveCount]["type"];
                subWaveData.quantity = int.Parse(rawData[difficultStr]["waves"][waveCount][subWaveCount]["quantity"]);
                subWaveData.groups = int.Parse(rawData[difficultStr]["waves"][waveCount][subWaveCount]["group"]);

                lastEntry = subWaveCount;

                waveData.subwaveData.Add(subWaveData);
            }

            // lastEntry + 1 is the wave's last index: for a wave of three entries the sub-waves
            // are 0 and 1, lastEntry ends at 1, and timeToNextWave is read from entry 2.
            waveData.timeToNextWave = int.Parse(rawData[difficultStr]["waves"][waveCount][lastEntry + 1]["timeToNextWave"]);

            wavesList.Add(waveData);
        }

        currentWave = 0;
        wavesInThisLevel = wavesList.Count;

        GameManager.Updates += WavesUpdate;
        GameManager.Pause += Pause;
        GameManager.Resume += Resume;
    }

    void OnDestroy()
    {
        GameManager.Updates -= WavesUpdate;
        GameManager.Pause -= Pause;
        GameManager.Resume -= Resume;
    }

    void WavesUpdate()
    {
        // The timer grows only while WavesUpdate is subscribed, so a pause freezes the wave clock.
        timer += Time.deltaTime;

        // With initialTimeForFirstWave at 1 and wave 0's timeToNextWave at 20, wave 0 appears
        // after 1 s and wave 1 appears 20 s after that.
        if (!gameStarted && timer > initialTimeForFirstWave)
        {
            Debug.Log("First wave");
            factory.CreateWave(wavesList[currentWave]);
            timeToNextWave = wavesList[currentWave].timeToNextWave;
            gameStarted = true;
            currentWave++;
            timer = 0;
        }
        else if (gameStarted && currentWave < wavesInThisLevel && timer > timeToNextWave)
        {
            Debug.Log("Wave: " + currentWave);
            factory.CreateWave(wavesList[currentWave]);
            currentWave++;
            timer = 0;
            // After the last wave, currentWave equals the count and timeToNextWave keeps its old
            // value; the branch above no longer fires.
            if (currentWave < wavesList.Count)
            {
                timeToNextWave = wavesList[currentWave].timeToNextWave;
            }
        }

        //Win condition
        if (gameStarted && currentWave == wavesList.Count && factory.waveList.Count == 0 && factory.enemiesAlives.Count == 0)
        {
            // The viewport position (0.5, 0.5) centres the GUIText on screen.
            GameObject go = new GameObject();
            go.transform.position = new Vector3(0.5f, 0.5f, 0f);

            GUIText guiText = go.AddComponent<GUIText>();
            guiText.anchor = TextAnchor.MiddleCenter;
            guiText.alignment = TextAlignment.Center;
            guiText.fontSize = 55;
            guiText.text = "You win";

            // After one second Victory reloads the current scene; unsubscribing stops this block
            // from running again.
            Invoke("Victory", 1);
            GameManager.Updates -= WavesUpdate;
        }
    }

    void Victory()
    {
        Application.LoadLevel(Application.loadedLevel);
    }

    void Pause()
    {
        // Pause and Resume only detach and reattach the update handler.
        GameManager.Updates -=WavesUpdate;
    }

    void Resume()
    {
        GameManager.Updates += WavesUpdate;
    }
}
