using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Информация о пути следования агента
/// </summary>
public class PassPath
{
    /// <summary>
    /// Путь
    /// </summary>
    public List<int> path { get; private set; }

    /// <summary>
    /// Оставшаяся дистанция до конечной точки пути
    /// </summary>
    public float remainsDist { get; private set; }

    /// <summary>
    /// Прошлая точка пути
    /// </summary>
    public int previous { get; private set; }

    /// <summary>
    /// Следующая точка пути
    /// </summary>
    public int next { get; private set; }

    /// <summary>
    /// Index into path of the node after next. Setup and SetNext leave next equal to path[cur - 1].
    /// </summary>
    public int cur { get; private set; }

    /// <summary>
    /// Throws when complete, because cur is then past the end.
    /// </summary>
    public Vector3 Next2 => Road.instance[path[cur]];

    /// <summary>
    /// Przeszedł wszystkie wezły?
    /// </summary>
    public bool complete => cur >= path.Count;

    /// <summary>
    /// Stoimy w miejscu?
    /// </summary>
    public bool staying => previous == next;

    public PassPath(int startNode)
    {
        // Starts out staying, with previous equal to next at the start node.
        previous = next = startNode;
    }

    /// <summary>
    /// Обновить оставшуюся дистанцию
    /// </summary>
    public void UpdateRemainDistance(Vector3 pos)
    {
        // The distance to next plus every leg from next to the end. For example, for path [a, b,
        // c] with cur 1, it is |pos−a| + |a−b| + |b−c|.
        remainsDist = Vector3.Distance(pos, Road.instance[next]);

        int i = cur - 1;
        if (i >= 0)
        {
            for (; i < path.Count - 1; i++)
                remainsDist +=
                    Vector3.Distance(Road.instance[path[i]], Road.instance[path[i + 1]]);
        }
    }

    /// <summary>
    /// Установить новый путь
    /// </summary>
    public void Setup(List<int> path)
    {
        this.path = path;

        // When staying, path[0] is the current node and is skipped. When moving, path[0] becomes
        // the new next.
        cur = staying ? 1 : 0;
        // If the new first target is the node just left, previous becomes the old next, so the
        // segment runs back from the old target.
        if (previous == path[cur])
            previous = next;
        next = path[cur];
        cur++;
    }

    /// <summary>
    /// Нужно ли менять путь дял придения в движение
    /// </summary>
    /// <param name="p">Новый путь</param>
    /// <returns>True - да</returns>
    public bool Reverse(List<int> p)
    {
        // True when the new path starts at the node the agent is leaving. p must be non-empty.
        return previous == p[0];
    }

    /// <summary>
    /// Установить следующую точку пути
    /// </summary>
    public void SetNext()
    {
        previous = next;        
        // Precondition: complete is false, otherwise path[cur] is out of range.
        next = path[cur];
        cur++;
    }

    /// <summary>
    /// Завершить путь
    /// </summary>
    public void Complete()
    {
        // Setting previous equal to next makes staying true for the next Setup.
        previous = next;
    }
}
