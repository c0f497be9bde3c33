/*
 * Feeds building contacts into a Pedestrian_Control, using the trigger's object name to decide
 * which side flag to set. OnTriggerStay raises the flags each physics step while a "Build"-tagged
 * collider overlaps. OnTriggerExit lowers them again. Both methods share the pedestrian_Control
 * fields.
 */
using UnityEngine;

public class Detection : MonoBehaviour
{
    public Pedestrian_Control pedestrian_Control;

    //当碰撞发生时
    void OnTriggerStay(Collider o)
    {
        //跟随者存在时将此触发器关闭
        if (pedestrian_Control.lead_Transform != null)
        {
            // Once a leader is assigned, the trigger deactivates itself, but the rest of this call
            // still runs and can still set flags.
            gameObject.SetActive(false);
        }

        //当碰撞体为建筑时
        if (o.transform.tag.Equals("Build"))
        {
            if (transform.name.Equals("Detection_Right"))
            {
                //右侧触发器时将isLeft设置为true
                pedestrian_Control.isLeft = true;
            }
            if (transform.name.Equals("Detection_Left"))
            {
                //左侧触发器时将isRight设置为true
                pedestrian_Control.isRight = true;
            }

            if (o.transform.name.Equals("CubeWall"))
            {
                pedestrian_Control.isCollider = true;
            }

            //将碰撞检测设置为true
            pedestrian_Control.isCollider = true;

        }

    }

    //当从碰撞体中出去后
    void OnTriggerExit(Collider o)
    {
        //当碰撞体为建筑时
        if (o.transform.tag.Equals("Build"))
        {
            if (transform.name.Equals("Detection_Right"))
            {
                //右侧触发器时将isLeft设置为false
                pedestrian_Control.isLeft = false;
            }
            if (transform.name.Equals("Detection_Left"))
            {
                //左侧触发器时将isRight设置为false
                pedestrian_Control.isRight = false;
            }
            if (o.transform.name.Equals("CubeWall"))
            {
                // isCollider is raised for any "Build" contact but only cleared on leaving
                // "CubeWall", so leaving other buildings leaves it true.
                pedestrian_Control.isCollider = false;
            }
        }
    }
}
