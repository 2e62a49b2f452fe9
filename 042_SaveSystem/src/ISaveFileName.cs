using UnityEngine;

namespace SaveSystem
{
    public class ISaveFileName
    {

    }
}
