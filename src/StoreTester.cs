using UnityEngine;
using UnityEngine.Purchasing;

public class StoreTester : MonoBehaviour
{
  public string prodictID = "potato";

  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.T))
    {
      StoreMessage storeMessage = new StoreMessage(this.prodictID);
      GUIStoreMessenger.AddMessage(storeMessage);
      UnityEngine.Debug.Log("Message added.");
    }
    if (Input.GetKeyDown(KeyCode.I))
    {
      StoreMessage storeMessage = new StoreMessage(InitializationFailureReason.AppNotKnown);
      GUIStoreMessenger.AddMessage(storeMessage);
      UnityEngine.Debug.Log("Message added.");
    }
    if (Input.GetKeyDown(KeyCode.P))
    {
      StoreMessage storeMessage = new StoreMessage(PurchaseFailureReason.Unknown);
      GUIStoreMessenger.AddMessage(storeMessage);
      UnityEngine.Debug.Log("Message added.");
    }
    if (!Input.GetKeyDown(KeyCode.S))
      return;
    GUIController.ShowStoreMessanger();
  }
}
