using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ColorRandom : MonoBehaviour
{
    public List<Color> Colors;
    public Image Image;
    
    // Start is called before the first frame update
    void Start()
    {
        // Colors must not be empty; Random.Range with ints excludes the upper bound, so every
        // index is valid.
        Image.color = Colors[Random.Range(0, Colors.Count)];
    }
}
