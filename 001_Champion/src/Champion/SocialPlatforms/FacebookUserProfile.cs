/*
 * Holds one entry of the Graph friends list, filled by Deserialize. image and state throw
 * NotSupportedException, and isFriend is always true.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using Champion.SocialPlatforms;
using System;

namespace Champion.SocialPlatforms
{
    public class FacebookUserProfile : IUserProfile
    {
        #region IUserProfile Member

        public string id { get; private set; }

        public Texture2D image 
        {
            get {
                throw new NotSupportedException("Use imageURL instead");
            }
        }

        public string imageURL { get; private set; }

        public bool isFriend
        {
            get { return true; }
        }

        public UserState state
        {
            get { throw new System.NotSupportedException(); }
        }

        public string userName { get; private set; }

        #endregion

        /// <summary>
        /// The display name is the first present of middle_name, first_name, last_name and then
        /// name. For example, {first_name:"Ann", name:"Ann Lee"} yields "Ann". A null argument
        /// returns with nothing set. id and picture are read by direct indexing, so an entry
        /// without them throws KeyNotFoundException.
        /// </summary>
        public void Deserialize(object json)
        {
            var dict = (Dictionary<string, object>)json;
            if (dict == null)
            {
                return;
            }

            id = (string)dict["id"];

            if (dict.ContainsKey("middle_name")) {
                userName = (string)dict["middle_name"];
			} else if (dict.ContainsKey("first_name")) {
                userName = (string)dict["first_name"];
            } else if (dict.ContainsKey("last_name")) {
                userName = (string)dict["last_name"];
            } else {
                userName = (string)dict["name"];
            }

            var picture = (Dictionary<string, object>)dict["picture"];
            if (picture != null)
            {
                var data = (Dictionary<string, object>)picture["data"];
                if (data != null)
                {
                    imageURL = (string)data["url"];
                }
            }
        }
    }

}
