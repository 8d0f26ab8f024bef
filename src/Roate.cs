/*
 * Spins the object it is on every frame about an axis chosen by ratateType, at speed degrees per
 * second, and keeps the latest instance in a static field.
 */
using UnityEngine;

public class Roate : MonoBehaviour {

    public static Roate Instance;
    public RotateType ratateType;
    //旋转速度
    public float speed = 50;
    void Awake()
    {
        Instance = this;
    }

    void Update()
    {
        switch (ratateType)
        {
            case RotateType.Up://环绕Y轴
                // At speed 50 and a 0.02 s frame this turns 1 degree.
                this.transform.Rotate(Vector3.up, Time.deltaTime * speed);
                break;
            case RotateType.Froward://环绕Z轴
                this.transform.Rotate(Vector3.forward, Time.deltaTime * speed);
                 break;
            case RotateType.Left_Up_30:
                 this.transform.Rotate(new Vector3(30,0,0), Time.deltaTime * speed);
                 break;
            case RotateType.Right:
                 this.transform.Rotate(-Vector3.right, Time.deltaTime * speed);
                 break;
        }
    }

}
