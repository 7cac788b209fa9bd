#!/usr/bin/env bash
# Brings up PostgreSQL and the stand-ins, builds, makes the administrator and prints its sign-in, and runs the
# service host with Mono (it applies the schema and prints each service's address).
set -euo pipefail
cd "$(dirname "$0")"

bash ./db-up.sh
dotnet build SOLRANEX.sln

# stand-ins in stubs/ start here
python3 stubs/sms-gateway.py 8092 &
python3 stubs/mail-server.py 2525 &
python3 stubs/pwms.py 8094 &
python3 stubs/nps.py 8097 &
python3 stubs/nps.py 8098 &
python3 stubs/invoice-cloud.py 8099 &
python3 stubs/mpgs.py 8095 &
python3 stubs/momo-pay.py 8096 &
python3 stubs/visa.py 8091 8090 &
python3 stubs/cybersource.py 8100 &
python3 stubs/epg.py 8101 &
python3 stubs/upg.py 8093 &
python3 stubs/paymob.py 8102 &
python3 stubs/bee.py 8103 &
python3 stubs/identity.py 8104 &
python3 stubs/threeds.py 8105 &
python3 stubs/wallets.py 8106 &
python3 stubs/tokenization.py 8107 &
python3 stubs/benefit.py 8108 &

export PGPASSWORD=solranex
ADMIN_PASSWORD="Admin-$(head -c 6 /dev/urandom | od -An -tx1 | tr -d ' \n')"
psql -h 127.0.0.1 -U solranex -d solranex -q -v ON_ERROR_STOP=1 -f SOLRANEX.DBHelper/Schema.sql 2>/dev/null
psql -h 127.0.0.1 -U solranex -d solranex -q -v ON_ERROR_STOP=1 -v name=admin -v password="$ADMIN_PASSWORD" -v phone=201000000000 -f create-admin.sql
echo "Administrator: user name admin, password $ADMIN_PASSWORD, mobile 201000000000 (its OTP: curl http://127.0.0.1:8092/messages?to=201000000000)"

exec mono SOLRANEX.Host/bin/Debug/net48/SOLRANEX.Host.exe
