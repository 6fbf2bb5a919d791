/*
 * Sets the alpha of each assigned Graphic to one value, keeping its RGB and skipping null slots in
 * the array.
 */
using UnityEngine;
using UnityEngine.UI;

public class GraphicsFader : MonoBehaviour
{
    [SerializeField]
    private Graphic[] graphics; 

    public void FadeGraphics(float alpha)
    {
        foreach( Graphic graph in graphics )
		{	if(graph == null)
				continue;
			
            Color col = graph.color;
            col.a = alpha;
            graph.color = col;
        }
    }
}
