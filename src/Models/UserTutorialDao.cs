/*
 * Maps the business UserTutorial to and from its database row, with GetAll, Create, Save and
 * Remove as extension methods. Unlike the id-keyed DAOs, this static row cache is keyed by
 * TutorialName, so Map finds an existing row by name and not by UserTutorialId. GetAll rebuilds
 * the cache, Create adds to it, and Remove drops the entry after removing the row.
 */
using System.Collections.Generic;
using System.Linq;

using IXNETEC.Models.DB;

using Melsatra.Data;

namespace IXNETEC.Models
{
    public static class UserTutorialDao
    {
        /// <summary>
        /// Keyed by TutorialName, so names must be unique. GetAll's ToDictionary and Create's Add
        /// both throw on a repeated name, and a null name cannot be used as a key.
        /// </summary>
        private static Dictionary<string, UserTutorial> _dbObjectDictionary = new Dictionary<string, UserTutorial>();

        #region Map

        static UserTutorial Map(IXNETEC.Business.UserTutorial userTutorial)
        {
            // The row is found by name and then its UserTutorialId is overwritten from the
            // business object, so the business object's id always wins over the cached one.
            var result = _dbObjectDictionary.ContainsKey(userTutorial.TutorialName) ? _dbObjectDictionary[userTutorial.TutorialName] : new UserTutorial();
            result.UserTutorialId = userTutorial.UserTutorialId;
            result.TutorialName = userTutorial.TutorialName;
            result.RequireTutorialName = userTutorial.RequireTutorialName;
            result.ActionType = userTutorial.ActionType;
            return result;
        }

        static IXNETEC.Business.UserTutorial Map(IXNETEC.Models.DB.UserTutorial userTutorial)
        {
            var result = new IXNETEC.Business.UserTutorial()
            {
                UserTutorialId = userTutorial.UserTutorialId,
                TutorialName = userTutorial.TutorialName,
                RequireTutorialName = userTutorial.RequireTutorialName,
                ActionType = userTutorial.ActionType
            };

            return result;
        }

        public static IEnumerable<IXNETEC.Business.UserTutorial> GetAll()
        {
            var userTutorialList = IDataAccessObjectExtensionMethods.Connection.Table<UserTutorial>().ToList();
            _dbObjectDictionary = userTutorialList.ToDictionary(x => x.TutorialName);

            return userTutorialList.Select(x => Map(x));
        }

        public static void Create(this IXNETEC.Business.UserTutorial userTutorial)
        {
            var obj = Map(userTutorial);
            obj.Create();
            // Add throws if a tutorial with this name is already cached.
            _dbObjectDictionary.Add(obj.TutorialName, obj);

            userTutorial.UserTutorialId = obj.UserTutorialId;
        }

        public static void Save(this IXNETEC.Business.UserTutorial userTutorial)
        {
            Map(userTutorial).Save();
        }

        public static void Remove(this IXNETEC.Business.UserTutorial userTutorial)
        {
            Map(userTutorial).Remove();
            // Dropping the entry means a later Create with the same name builds a new row instead
            // of reusing the removed one, and its Add succeeds.
            _dbObjectDictionary.Remove(userTutorial.TutorialName);
        }

        #endregion
    }
}
