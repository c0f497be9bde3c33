using UnityEngine;

public class AstarMove:MonoBehaviour
{

    public GameObject plyaer;
    // Start is called before the first frame update
    void Start()
    {
       for(int i=0;i<150;i++)
        {
            // The integer max is exclusive, so offsets run from -5 to 5 and spawns can share a
            // cell.
            int xp = Random.Range(-5, 6);
            int zp = Random.Range(-5, 6);
            GameObject go=Instantiate(plyaer,this.transform);
            go.transform.localPosition=new Vector3(xp,1,zp);
        }   
    }

}
