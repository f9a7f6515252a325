#!/usr/bin/env bash
# 编译并运行全部测试（在Mono下，Windows Forms的测试需要Xvfb）。
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
# 编辑器要求“宋体”是等宽字体：用fonts.conf让它成为文泉驿等宽正黑（fonts-wqy-zenhei）
export FONTCONFIG_FILE="$PWD/001_PelneRen/fonts.conf"
# 数据库测试用的私有MariaDB（127.0.0.1:3307），本次启动的在结束时停止
if [ ! -f out/db/mysqld.pid ]; then bash tests/EBuilder.Tests/db.sh start; trap 'bash tests/EBuilder.Tests/db.sh stop' EXIT; fi
dotnet build tests/EBuilder.Tests/EBuilder.Tests.csproj -c Release -o out/tests
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
set +e
xvfb-run -a mono "$runner" out/tests/EBuilder.Tests.dll -noshadow -parallel none | tee out/tests/result.txt
rc=${PIPESTATUS[0]}
set -e
# 从运行器的汇总行打印 "N passed, N failed"
awk '/=== TEST EXECUTION SUMMARY ===/{s=1} s && /Total:/{for(i=1;i<=NF;i++){if($i=="Failed:")f=$(i+1);if($i=="Skipped:")k=$(i+1);if($i=="Total:")t=$(i+1)}} END{gsub(",","",t);gsub(",","",f);gsub(",","",k);if(t=="")t=0;if(f=="")f=0;if(k=="")k=0;print t-f-k " passed, " f " failed, " k " skipped"}' out/tests/result.txt
exit $rc
