/*
 * Generic singleton base. Instance returns the cached object, or else one found in the scene, or
 * else a newly created GameObject; only that created one gets Init. Awake keeps the first instance
 * and destroys later components. OnApplicationQuit clears the cache.
 */
using UnityEngine;

public abstract class MonoSingleton <T>: MonoBehaviour where T:MonoSingleton<T>
{
	private static T instance;
	
	public static T Instance(){
		if( instance == null){
			instance = FindObjectOfType( typeof(T) ) as T;
			if (instance == null){
				instance = new GameObject( "Singleton of " + typeof(T).ToString(), typeof(T) ).GetComponent<T>();
				instance.Init();
			}
		}
		return instance;
	}
	
	void Awake(){
		if( instance == null ){
			instance = this as T;
		}else{
			Destroy( this );
		}
	}
	
	protected virtual void Init(){
		
	}
	
	void OnApplicationQuit() {
		instance = null;
	}
}
