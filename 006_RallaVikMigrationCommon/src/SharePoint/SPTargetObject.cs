/*
 * Describes a SharePoint object that migration writes into, by path, id and type, optionally tied
 * to the Web that contains it. Top-level kinds (WebApplication, Site, Web) stand alone, while
 * every other kind is expected to carry a parent Web, which the public constructors enforce and
 * CreatePartial does not. Equality and hashing compare values, so instances can serve as
 * dictionary keys, while EmptyObject is a shared sentinel recognised by reference.
 */
using RallaVik.Migration.Common.SharePoint.Utilities;
using System;

namespace RallaVik.Migration.Common.SharePoint
{
    public class SPTargetObject : IEquatable<SPTargetObject>
    {
        /// <summary>
        /// Built through the private constructor because the public three-argument one would reject
        /// Unknown, which RequiresParentWeb treats as needing a parent.
        /// </summary>
        public static SPTargetObject EmptyObject { get; } = new SPTargetObject()
        {
            ObjectPath = null,
            ObjectId = Guid.Empty,
            ObjectType = SPObjectType.Unknown
        };

        public static Guid WebAppId { get; } = Guid.Parse("12543D74-977F-4228-A310-3F38735F0E50");

        public string ObjectPath { get; private set; }
        public Guid ObjectId { get; private set; }
        public SPObjectType ObjectType { get; private set; }
        public SPTargetObject ParentTargetWeb { get; private set; }

        private SPTargetObject()
        {
        }

        public SPTargetObject(string objectPath, Guid objectId, SPObjectType objectType)
        {
            // Only WebApplication, Site and Web pass here; any other type, including Unknown, must
            // use the overload that takes a parent.
            if (RequiresParentWeb(objectType))
            {
                throw new ArgumentException($"{Enum.GetName(typeof(SPObjectType), objectType)} must specify a parent Web.");
            }

            ParentTargetWeb = null;
            ObjectPath = objectPath;
            ObjectId = objectId;
            ObjectType = objectType;
        }

        public SPTargetObject(string objectPath, Guid objectId, SPObjectType objectType, SPTargetObject parentTargetWeb)
        {
            // Checks only that the parent is a Web; the object's own type is not checked, so even
            // a Site can be given a parent here.
            if (parentTargetWeb.ObjectType != SPObjectType.Web)
            {
                throw new ArgumentException("ParentTargetWeb is not a Web.");
            }

            ParentTargetWeb = parentTargetWeb;
            ObjectPath = objectPath;
            ObjectId = objectId;
            ObjectType = objectType;
        }

        public static SPTargetObject CreatePartial(string objectPath, SPObjectType objectType)
        {
            return CreatePartial(objectPath, objectType, null);
        }

        /// <summary>
        /// Skips all validation and leaves ObjectId as Guid.Empty, so a partial object without a
        /// parent is allowed even for types that normally require one.
        /// </summary>
        public static SPTargetObject CreatePartial(string objectPath, SPObjectType objectType, SPTargetObject parentTargetWeb)
        {
            return new SPTargetObject()
            {
                ObjectPath = objectPath,
                ObjectType = objectType,
                ObjectId = Guid.Empty,
                ParentTargetWeb = parentTargetWeb
            };
        }

        public bool HasParentTargetWeb
        {
            get { return ParentTargetWeb != null; }
        }

        public string MakeFullUrl(string serverRelativePath)
        {
            return UrlUtility.MakeFullUrl(ObjectPath, serverRelativePath);
        }

        public string WebUrl
        {
            get
            {
                // Example: a Folder whose parent Web has path "/sites/a" yields "/sites/a"; a
                // Folder made partially without a parent yields null.
                if (ObjectType == SPObjectType.WebApplication ||
                    ObjectType == SPObjectType.Site ||
                    ObjectType == SPObjectType.Web)
                    return ObjectPath;
                else if (ParentTargetWeb is null) return null;
                else return ParentTargetWeb.ObjectPath;
            }
        }

        public SPTargetObject GetRootTargetWeb()
        {
            return SPObjectUtility.GetRootTargetWeb(this);
        }

        /// <summary>
        /// Compares identity, not value: CreatePartial(null, Unknown) equals EmptyObject under ==
        /// yet returns false here.
        /// </summary>
        public bool IsEmptyObject()
        {
            return ReferenceEquals(this, EmptyObject);
        }

        public bool Equals(SPTargetObject other)
        {
            // ParentTargetWeb is ignored, and the path compares case-insensitively, so "/Sites/A"
            // and "/sites/a" with the same id and type are equal.
            return ObjectId == other.ObjectId &&
                ObjectType == other.ObjectType &&
                string.Equals(ObjectPath, other.ObjectPath, StringComparison.OrdinalIgnoreCase);
        }

        public override bool Equals(object obj)
        {
            // The exact-type check makes a subclass instance never equal a base instance, keeping
            // Equals symmetric.
            if (obj is null || !GetType().Equals(obj.GetType()))
            {
                return false;
            }

            SPTargetObject targetObject = obj as SPTargetObject;

            if (targetObject is null)
            {
                return false;
            }

            return Equals(targetObject);
        }

        public override int GetHashCode()
        {
            // Hashing only ObjectId stays consistent with Equals, because equal objects always
            // share an ObjectId; partial objects all hash alike.
            return ObjectId.GetHashCode();
        }

        public static bool operator ==(SPTargetObject objectKey1, SPTargetObject objectKey2)
        {
            // The static object.Equals is true only when both are null, which avoids calling the
            // instance Equals on a null reference.
            if (objectKey1 is null || objectKey2 is null)
                return Equals(objectKey1, objectKey2);

            return objectKey1.Equals(objectKey2);
        }

        public static bool operator !=(SPTargetObject objectKey1, SPTargetObject objectKey2)
        {
            if (objectKey1 is null || objectKey2 is null)
                return !Equals(objectKey1, objectKey2);

            return !objectKey1.Equals(objectKey2);
        }

        public static bool RequiresParentWeb(SPObjectType objectType)
        {
            if (objectType == SPObjectType.WebApplication ||
                objectType == SPObjectType.Site ||
                objectType == SPObjectType.Web)
                return false;
            return true;
        }
    }
}
