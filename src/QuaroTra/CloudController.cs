/*
 * Scrolls two cloud groups leftward in local space without end, wrapping each back to the right.
 * Start places them 8 units apart. Each frame both move toward x = -8 at _speed units per second,
 * and a group that arrives jumps to x = +8.
 */
using UnityEngine;

namespace LordeLix.QuaroTra
{
public class CloudController : MonoBehaviour 
{
    [SerializeField]
    protected GameObject _cloudGroup1;
    [SerializeField]
    protected GameObject _cloudGroup2;
    [SerializeField]
    protected float _speed;

    private Vector3 _xPos = new Vector3(8, 0, 0);
    
    // Use this for initialization
    protected void Start () 
    {
        _cloudGroup1.transform.localPosition = Vector3.zero;
        _cloudGroup2.transform.localPosition = _xPos;
    }
    
    // Update is called once per frame
    protected void Update () 
    {
        CloudFloater();
    }

    protected void CloudFloater()
    {
        float speed = _speed * Time.deltaTime;

        _cloudGroup1.transform.localPosition = Vector3.MoveTowards (_cloudGroup1.transform.localPosition, -_xPos, speed);
        _cloudGroup2.transform.localPosition = Vector3.MoveTowards (_cloudGroup2.transform.localPosition, -_xPos, speed);

        // MoveTowards never overshoots, so the remaining distance reaches zero exactly on the
        // frame a group arrives.
        if(Mathf.Approximately(Vector3.Distance(_cloudGroup1.transform.localPosition, -_xPos), 0))
        {
            _cloudGroup1.transform.localPosition = _xPos;
        }

        if(Mathf.Approximately(Vector3.Distance(_cloudGroup2.transform.localPosition, -_xPos), 0))
        {
            _cloudGroup2.transform.localPosition = _xPos;
        }
    }
}}
