/*
 * Keeps named integer counters in a list and mirrors them to PlayerPrefs, using one key per
 * counter name. Callers register a counter with addData, keep the returned index, and then read or
 * change the count through that index. Changes stay in memory until a saveData overload or
 * resetData writes them out.
 */
using System.Collections.Generic;
using UnityEngine;

public class AchievementDataBase {
    private static AchievementDataBase m_Instance = null;
    List<Data> m_dataList = new List<Data>();

    public class Data {
        public string m_name;
        public int m_count;
    }

    public AchievementDataBase() {
    }

    public void saveData() {
        foreach(Data data in m_dataList) {
            PlayerPrefs.SetInt(data.m_name, data.m_count);
        }
    }

    public void restoreData() {
        foreach(Data data in m_dataList) {
            // A name with no stored key reads as 0.
            data.m_count = PlayerPrefs.GetInt(data.m_name, 0);
        }
    }

    public void resetData() {
        foreach(Data data in m_dataList) {
            data.m_count = 0;
            PlayerPrefs.SetInt(data.m_name, data.m_count);
        }
    }

    public int addData(string name) {
        Data data = new Data();
        data.m_name = name;
        data.m_count = 0;
        m_dataList.Add(data);
        // The returned index is the counter's list position. No method checks indices, so an
        // out-of-range index makes the List indexer throw.
        return m_dataList.Count-1;
    }

    public void incrementCountInData(int index, int increment = 1) {
        // Only the in-memory count changes here; it is persisted only by a later saveData or
        // resetData call.
        m_dataList[index].m_count += increment;
    }

    public int getCountFromData(int index) {
        return m_dataList[index].m_count;
    }

    public void saveData(int index) {
        PlayerPrefs.SetInt(m_dataList[index].m_name, m_dataList[index].m_count);
    }

    public void setData(int index, int count) {
        m_dataList[index].m_count = count;
    }

    public int getData(int index) {
        return m_dataList[index].m_count;
    }
}
