/*
 * Holds the current stage's lines and hands them out at random. LoadStageData or LoadUserStageData
 * fills CurrentStageData by splitting text on newlines, and LoadRandomQuiz then draws from it.
 */
using UnityEngine;
using System.IO;

[System.Serializable]
public class World_Stage : MonoBehaviour {
	public TextAsset[] Stages = new TextAsset[9];
	
	public UnityScript.Lang.Array CurrentStageData = new UnityScript.Lang.Array();
	
	public void LoadStageData(int id){
		if(id > 10 || id < 1)
			return;
		
		CurrentStageData = new UnityScript.Lang.Array(Stages[id - 1].text.Split('\n'));
	}
	
	public string LoadRandomQuiz(){
		// Scales Random.value by the line count and floors it, e.g. 0.5 with 4 lines picks index
		// 2.
		int rand = (int)Mathf.Floor(Random.value * CurrentStageData.length);
		string retStr = CurrentStageData[rand].ToString();
		
		// The last remaining line is kept, so it repeats on later draws.
		if(CurrentStageData.length > 1)
			CurrentStageData.RemoveAt(rand);
		
		return retStr;
	}
	
	public int LoadUserStageData(){
		int id = 1;

		if(!File.Exists("Stages\\userstage.txt")){
			CurrentStageData.Clear();
			CurrentStageData.Push("14301333333333333333333333333333333333333333333333333333333333333333333333333333333333\n");
		}
		else{
			StreamReader sr = new StreamReader("Stages\\userstage.txt");
			string line = sr.ReadToEnd();
			sr.Close();
			
			if(line == string.Empty){
				CurrentStageData.Clear();
				CurrentStageData.Push("14301333333333333333333333333333333333333333333333333333333333333333333333333333333333\n");
			}
			else{
				CurrentStageData = new UnityScript.Lang.Array(line.Split('\n'));
				// Stage id is the single digit in the file's second character. A missing or empty
				// file falls back to a built-in line and id 1.
				id = int.Parse(line.Substring(1, 1));
			}

			return id;
		}
		
		return id;
	}
}
