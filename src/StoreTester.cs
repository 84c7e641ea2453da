using UnityEngine;
using UnityEngine.Purchasing;

public class StoreTester : MonoBehaviour
{
  public string prodictID = "potato";

  private void Update()
  {
    if (Input.GetKeyDown(KeyCode.T))
    {
      // Uses prodictID, settable in the inspector, as the bought product's ID.
      GUIStoreMessenger.AddMessage(new StoreMessage(this.prodictID));
      UnityEngine.Debug.Log("Message added.");
    }
    if (Input.GetKeyDown(KeyCode.I))
    {
      GUIStoreMessenger.AddMessage(new StoreMessage(InitializationFailureReason.AppNotKnown));
      UnityEngine.Debug.Log("Message added.");
    }
    if (Input.GetKeyDown(KeyCode.P))
    {
      GUIStoreMessenger.AddMessage(new StoreMessage(PurchaseFailureReason.Unknown));
      UnityEngine.Debug.Log("Message added.");
    }
    if (!Input.GetKeyDown(KeyCode.S))
      return;
    GUIController.ShowStoreMessanger();
  }
}
