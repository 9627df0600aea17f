/*
 * Prepares a level's parts and switches them on per step. AutoSet collects the start marker and
 * every end, pillar, interval and award child by name. It places each pillar and interval at the
 * end with the same index and leaves those parts inactive. Init then shows either the ends or the
 * pillars and intervals. InitAward shows the first award, and InitInterver re-aims every interval.
 */
using UnityEngine;
using System.Collections.Generic;

public class LevelCtrl : MonoBehaviour {
	public Transform start;
	public List<GameObject> ends;
	public List<GameObject> pillars;
	public List<GameObject> intervals;
	public List<GameObject> awards;
	
	public void AutoSet(){
		ends = new List<GameObject>();
		pillars = new List<GameObject>();
		intervals = new List<GameObject>();
		awards = new List<GameObject>();
		
		start = transform.FindInChildren ("Start");
		start.SetParent (transform);
		
		Transform child; 
		int i = 0;
		// Each found child is detached, so the next search cannot find it again. The loop stops
		// when nothing is left, and the next loop reparents them.
		while ((child = transform.FindInChildren ("TK_jianZhu_zhongDian")) != null) {
			ends.Add (child.gameObject);
			ends [i].transform.SetParent (null);
			i++;
		}
		i = 0;
		while (i<ends.Count) {
			ends [i].transform.SetParent (transform);
			ends [i].SetActive (false);
			i++;
		}
		
		i = 0;
		while ((child = transform.FindInChildren ("TK_jianZhu_guoDu_zhu")) != null) {
			pillars.Add (child.gameObject);
			pillars [i].transform.SetParent (null);
			i++;
		}
		i = 0;
		while (i<pillars.Count) {
			pillars [i].transform.SetParent (transform);
			// Pillar i copies end i's rotation and position, so ends must be collected first and
			// there must be at least as many ends as pillars.
			pillars [i].transform.SetLocalEulerAngles(ends [i].transform.localEulerAngles).SetPos(ends [i].transform.position)
				.ResetScale();
			pillars [i].SetActive (false);
			i++;
		}
		
		i = 0;
		while ((child = transform.FindInChildren ("TK_jianZhu_guoDu")) != null) {
			intervals.Add (child.gameObject);
			intervals [i].transform.SetParent (null);
			i++;
		}
		i = 0;
		while (i<intervals.Count) {
			intervals [i].transform.SetParent (transform);
			// Interval i sits 0.09 units above the End child of end i, with local rotation
			// (0,135,0), and likewise needs a matching end.
			intervals [i].transform.SetLocalEulerAngles(new Vector3(0,135,0) )
				.SetPos(ends [i].transform.FindChild("End").position + Vector3.up * 0.09f)
					.ResetScale ();
			intervals [i].SetActive (false);
			i++;
		}

		i = 0;
		while ((child = transform.FindInChildren ("TK_daoJu_jiangLi")) != null) {
			awards.Add (child.gameObject);
			awards [i].transform.SetParent (null);
			i++;
		}
		i = 0;
		while (i<awards.Count) {
			awards[i].transform.SetParent(transform);
			awards[i].SetActive(false);
			i++;
		}
	}

	public void Init(bool isEnd){
		if (isEnd) {
			ends.ActiveAll(true);
		} else {
			pillars.ActiveAll(true);
			intervals.ActiveAll(true);
		}
	}

	public bool InitAward(){
		// Only the first award is shown. The return value says whether the level has any.
		if (awards.Count > 0) {
			awards[0].Active(true);
			//记载收集品
			Flurry.LogEvent("Others","collectables","appear");
			return true;
		}
		return false;
	}

	public void InitInterver(Vector3 angle){
		// Each interval's local rotation becomes (0,90,0) minus the angle; for example, an angle
		// of (0,30,0) gives (0,60,0).
		angle = new Vector3(0,90,0) - angle;
		for (int i = 0; i < intervals.Count; i++) {
			intervals[i].transform.SetLocalEulerAngles(angle);
		}
	}
}
