/*
 * Holds one bird's spawn data: its GameObject, wave number, start and finish positions and chosen
 * spawn second. The setters return the object, so they can be chained. setActivate needs setBird
 * first, because it hides the bird.
 */
using UnityEngine;

public class BirdContainer
{
    private GameObject bird;
    private PositionBird position;
    private int wave;
    private int time;
    private bool isAttach;

    public bool IsAttach
    {
        get { return isAttach; }
        set { isAttach = value; }
    }

    public BirdContainer(int wave)
    {
        this.wave = wave;
    }

    public BirdContainer setBird(GameObject bird)
    {
        this.bird = bird;
        return this;
    }

    public BirdContainer setPosition(PositionBird position)
    {
        this.position = position;
        return this;
    }

    // the bird waits hidden for its second of the 60 s spawn cycle
    public BirdContainer setActivate()
    {
        // Integer Random.Range excludes the upper bound, so time is 0 to 59.
        time = Random.Range(0, 60);
        bird.SetActive(false);
        return this;
    }

    public int getTime()
    {
        return time;
    }

    public GameObject getBird()
    {
        return bird;
    }

    public PositionBird getPosition()
    {
        return position;
    }

    public int getWave()
    {
        return wave;
    }

    /// <summary>
    /// Start and finish points of a bird's flight, set by chained setters.
    /// </summary>
    public class PositionBird
    {
        private Vector3 startPosition;
        private Vector3 finishPosition;

        public PositionBird setStartPosition(Vector3 startPosition)
        {
            this.startPosition = startPosition;
            return this;
        }

        public PositionBird setFinishPosition(Vector3 finishPosition)
        {
            this.finishPosition = finishPosition;
            return this;
        }

        public Vector3 getStartPosition()
        {
            return startPosition;
        }

        public Vector3 getFinishPosition()
        {
            return finishPosition;
        }
    }
}
