using System;
using System.Linq;
using Assets.Source.DataControl.Base;
using UnityEngine;




namespace Assets.Source.DataControl.Master { 
[ExecuteInEditMode]
public class DataMaster : MonoBehaviour {
    
    
     
    
    //Sing.
    public static DataMaster instance;
    
    //Data containers array.
    public BaseDataContainer[] dataContainers;
	
    
    
    
    
    
    
    

	//Awake.
	public void Awake () {
        
		//Initialize data containers.
        initializeContainers();
        
        
        
        return;
	}


	//OnEnable.
	public void OnEnable () {
        
        //Load data.	
        if (Application.isPlaying)
            loadData();
        
        
        
        return;
	}
	
	
	//OnDisable.
	public void OnDisable () {
        
        //Save data.
        if (Application.isPlaying)
            saveData();
        
        
        
        return;
	}
	
	
    //Update.
    public void Update () {
        
        //Update editor.
        updateContainers();
        
        
        
        return;
    }
    
    
    

	//Initialize containers.
	private void initializeContainers () {
        
        //Check data containers.
        if (dataContainers.Length == 0)
            Debug.LogError("Data containers array is null");
        
        //XML level of serialization.
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        
        //LINQ.

        //Initialize data containers.
        dataContainers.ToList<BaseDataContainer>().ForEach((c) => { c.initializeContainer(); });
        
        
        
        return;
	}
    
    
	//Update containers.
    private void updateContainers () {
        
        //LINQ.
            
        //Update data containers.
        dataContainers.ToList<BaseDataContainer>().ForEach((c) => { c.updateEditor(); });    
        
        return;
    }
    
    
    //Save all.
    public void saveData() {
        
        //LINQ.

        //Save all data containers.
        dataContainers.ToList<BaseDataContainer>().ForEach((c) => { c.saveContainer(); });
        
        
        
        return;
    }
    
	
	//Load all.
	public void loadData () {
        
        //LINQ.
        
        //Load all data containers.
        dataContainers.ToList<BaseDataContainer>().ForEach((c) => { c.loadContainer(); });
        
        
        return;
	}
    
    
    //OnApplicationQuit
    private void OnApplicationQuit()
    {
        // Cleared on quit so a fresh launch does not see the flag a game session left behind.
        PlayerPrefs.SetString("fromGame", "false");
    }

    
}




}
