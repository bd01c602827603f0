/*
 * Centres the camera horizontally on the board and widens its orthographic view with the column
 * count.
 */
using UnityEngine;

public class CameraPositionController : MonoBehaviour
{
    public Camera mainCamera;

    public void InitializeMainCameraPosition(int columnNum, int rowNum)
    {
        gameObject.transform.position = new Vector3(columnNum / 2 - 0.5f, transform.position.y, transform.position.z);
        mainCamera.orthographicSize = 3.75f + (columnNum);
    }
}
