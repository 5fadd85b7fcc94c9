/*
 * Marks the linked MuYuPanle while a UI-tagged collider overlaps this board: entering sets
 * isInAear and stores that collider's object in clickMute, leaving clears both, and nothing
 * happens when panle is unassigned.
 */
using UnityEngine;

public class MuYuMusicBoard : MonoBehaviour
{
   public MuYuPanle panle;

   // Start is called before the first frame update
   void Start()
   {
      
   }

   // Update is called once per frame
   void Update()
   {
      
   }

   private void OnTriggerEnter2D(Collider2D collision)
   {
      if (collision != null && panle != null)
      {
         switch (collision.gameObject.tag)
         {
            case "UI":
               panle.isInAear = true;
               panle.clickMute = collision.gameObject;
               break;
         }
      }
   }

   private void OnTriggerExit2D(Collider2D collision)
   {
      if (collision != null && panle != null)
      {
         switch (collision.gameObject.tag)
         {
            case "UI":
               panle.isInAear = false;
               panle.clickMute = null;
               break;
         }
      }
   }
}
