namespace BrineRio.DataAccess.DataInterface
{
    /// <summary>
    /// An entity whose id may be set from outside rather than by the database.
    /// </summary>
    public interface IHasAssignedId<TId>
    {
        void SetAssignedIdTo(TId assignedId);
    }
}
