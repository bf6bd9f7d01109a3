/*
 * Keeps one cached copy each of player, vehicle and options data, and moves each copy to and from
 * its own file under Application.persistentDataPath using BinaryFormatter. To save, a caller sets
 * the copy with the matching Set method and then calls Save. To read, a caller calls Load and then
 * Get, because Get only returns what the last Set or successful Load stored. On the web platform
 * every Save and Load returns early, so no file is touched there and each Load reports false.
 */
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class DataManager {
	
	/// <summary>
	/// Shared static state that stays null until a Set or a successful Load fills it.
	/// </summary>
	private static PlayerData playerData;
	private static VehicleData vehicleData;
	private static OptionsData optionsData;
	
	public static string playerDataStr = "PlayerData.olr";
	public static string vehicleDataStr = "VehicleData.olr";
	public static string optionsDataStr = "OptionsData.olr";
	public static string currencyDataStr = "CurrencyData.olr";
	
	public static void SetPlayerData(PlayerData data){ playerData = data; }
	public static void SetVehicleData(VehicleData data) { vehicleData = data; }
	public static void SetOptionsData(OptionsData data){ optionsData = data; }
	
	/// <summary>
	/// Overwrites PlayerData.olr with the cached copy; on web, or when nothing has been set, it
	/// logs and returns without touching the file.
	/// </summary>
	public static void SavePlayerData(){
		
		if(LevelLoader.GetPlatform() == Platform.WEB){
			Debug.Log("Platform is a webplayer!");
			return;
		}
		
		if(playerData == null){
			Debug.LogError("Unable to save. Player data is empty!");
			return;
		}
		
		Debug.Log("Saving " + playerDataStr +" to "+ Application.persistentDataPath);
		BinaryFormatter bf = new BinaryFormatter();
		// File.Delete does not throw when the file is absent, so a first save works the same way
		// as later ones.
		File.Delete(Application.persistentDataPath + "/" + playerDataStr);
		
		FileStream saveFile = File.Create(Application.persistentDataPath + "/" + playerDataStr);
		bf.Serialize(saveFile, playerData);
		saveFile.Close();
	}
	
	/// <summary>
	/// Same steps as SavePlayerData, applied to the cached vehicle data and VehicleData.olr.
	/// </summary>
	public static void SaveVehicleData(){
		
		if(LevelLoader.GetPlatform() == Platform.WEB){
			Debug.Log("Platform is a webplayer!");
			return;
		}
		
		if(vehicleData == null){
			Debug.LogError("Unable to save. Vehicle data is empty!");
			return;
		}
		
		Debug.Log("Saving " + vehicleDataStr + " to " + Application.persistentDataPath);
		BinaryFormatter bf = new BinaryFormatter();
		File.Delete(Application.persistentDataPath + "/" + vehicleDataStr);
		
		FileStream saveFile = File.Create(Application.persistentDataPath + "/" + vehicleDataStr);
		bf.Serialize(saveFile, vehicleData);
		saveFile.Close();
	}
	
	/// <summary>
	/// Same steps as SavePlayerData, applied to the cached options data and OptionsData.olr.
	/// </summary>
	public static void SaveOptionsData(){
		
		if(LevelLoader.GetPlatform() == Platform.WEB){
			Debug.Log("Platform is a webplayer!");
			return;
		}
		
		if(optionsData == null){
			Debug.LogError("Unable to save. Options data is empty!");
			return;
		}
		
		Debug.Log("Saving " + optionsDataStr + " to " + Application.persistentDataPath);
		BinaryFormatter bf = new BinaryFormatter();
		File.Delete(Application.persistentDataPath + "/" + optionsDataStr);
		
		FileStream saveFile = File.Create(Application.persistentDataPath + "/" + optionsDataStr);
		bf.Serialize(saveFile, optionsData);
		saveFile.Close();
	}
	
	/// <summary>
	/// Returns true only when the file exists and deserializes; a missing file returns false and
	/// leaves the previous cached copy as it was.
	/// </summary>
	public static bool LoadPlayerData() {
		
		if(LevelLoader.GetPlatform() == Platform.WEB){
			Debug.Log("Platform is a webplayer!");
			return false;
		}
		if(File.Exists(Application.persistentDataPath + "/" + playerDataStr)){
			Debug.Log ("Loading " + playerDataStr +" from "+ Application.persistentDataPath);
			BinaryFormatter bf = new BinaryFormatter();
			// The using block closes the file even if Deserialize or the cast throws.
			using (FileStream saveFile = File.Open(Application.persistentDataPath + "/" + playerDataStr, FileMode.Open)){
				playerData = (PlayerData)bf.Deserialize(saveFile);
			}
			return true;
		}	
		else{
			return false;
		}
	}
	
	/// <summary>
	/// Same pattern as LoadPlayerData, for VehicleData.olr.
	/// </summary>
	public static bool LoadVehicleData(){
		
		if(LevelLoader.GetPlatform() == Platform.WEB){
			Debug.Log("Platform is a webplayer!");
			return false;
		}
		
		if(File.Exists(Application.persistentDataPath + "/" + vehicleDataStr)){
			Debug.Log ("Loading " + vehicleDataStr +" from "+ Application.persistentDataPath);
			BinaryFormatter bf = new BinaryFormatter();
			using (FileStream saveFile = File.Open(Application.persistentDataPath + "/" + vehicleDataStr, FileMode.Open)){
				vehicleData = (VehicleData)bf.Deserialize(saveFile);
			}
			return true;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// Same pattern as LoadPlayerData, for OptionsData.olr.
	/// </summary>
	public static bool LoadOptionsData(){
		
		if(LevelLoader.GetPlatform() == Platform.WEB){
			Debug.Log("Platform is a webplayer!");
			return false;
		}
		
		if(File.Exists(Application.persistentDataPath + "/" + optionsDataStr)){
			Debug.Log ("Loading " + optionsDataStr +" from "+ Application.persistentDataPath);
			BinaryFormatter bf = new BinaryFormatter();
			using (FileStream saveFile = File.Open(Application.persistentDataPath + "/" + optionsDataStr, FileMode.Open)){
				optionsData = (OptionsData)bf.Deserialize(saveFile);
			}
			return true;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// These return the cached object exactly as stored, with no loading or null check of their
	/// own.
	/// </summary>
	public static PlayerData GetPlayerData(){ return playerData; }
	public static VehicleData GetVehicleData(){ return vehicleData; }
	public static OptionsData GetOptionsData(){ return optionsData; }
}
