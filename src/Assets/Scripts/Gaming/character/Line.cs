using System.Collections.Generic;
using UnityEngine;

public class Line : MonoBehaviour
{
   public LineRenderer lineR;
   public List<int> containGrid;

   private void Awake()
   {
      containGrid = new List<int>();
   }

   // Update is called once per frame
   void Update()
   {
      
   }
}
