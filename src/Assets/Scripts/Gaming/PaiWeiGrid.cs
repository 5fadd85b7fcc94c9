using UnityEngine;

public class PaiWeiGrid : MonoBehaviour
{
   public string gid; // 格子
   [HideInInspector]
   public string tid; // 块

   // Start is called before the first frame update
   void Start()
   {
      
   }

   // Update is called once per frame
   void Update()
   {
      
   }
}
