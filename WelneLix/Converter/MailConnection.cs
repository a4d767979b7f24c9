/*
 * Declares an empty MailConnection class. It has no fields or methods, so it holds no state or
 * behavior.
 */
using System;
using Microsoft.Identity.Client;
using Google.Apis.Auth.OAuth2;
using Google.Apis.PeopleService.v1;
using Google.Apis.Util.Store;
using Google.Apis.Gmail.v1;
using Google.Apis.Services;
using WelneLix.Converter;
using System.Windows.Forms;
using Google.Apis.Gmail.v1.Data;

namespace WelneLix.Converter
{
    public class MailConnection
    {
    }
}
